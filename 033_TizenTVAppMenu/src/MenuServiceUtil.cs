/*
 * Keeps a list of handlers for each MenuServiceCommand and passes each invoked command to those
 * handlers. RegisterService adds a handler at most once per command, and UnRegisterService removes
 * it and drops the command's entry once its list is empty. InvokeService calls OnCommand on every
 * handler registered for a command. Stop sets the map to null, so no other method may be called
 * after it.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    ///     Utility class for menu service
    /// </summary>
    internal class MenuServiceUtil : Singleton<MenuServiceUtil>
    {

        private Dictionary<MenuServiceCommand, List<IMenuServiceHandler>> handlerMaps = new Dictionary<MenuServiceCommand, List<IMenuServiceHandler>>();

        public void Stop()
        {
            handlerMaps.Clear();
            handlerMaps = null;
        }

        /// <summary>
        /// A handler already listed for this command is ignored, but the same handler may be
        /// registered for several commands.
        /// </summary>
        public void RegisterService(MenuServiceCommand command, IMenuServiceHandler handler)
        {
            if (handlerMaps.ContainsKey(command))
            {
                if (!handlerMaps[command].Contains(handler))
                {
                    handlerMaps[command].Add(handler);
                }
            }
            else
            {
                handlerMaps.Add(
                command, new List<IMenuServiceHandler>()
                {
                    handler
                });
            }
        }

        /// <summary>
        /// Unknown commands and unlisted handlers are no-ops. Emptying a list removes its key, so
        /// only commands that still have handlers stay in the map.
        /// </summary>
        public void UnRegisterService(MenuServiceCommand command, IMenuServiceHandler handler)
        {
            if (!handlerMaps.ContainsKey(command))
            {
                return;
            }

            if (!handlerMaps[command].Contains(handler))
            {
                return;
            }

            handlerMaps[command].Remove(handler);

            if (handlerMaps[command].Count == 0)
            {
                handlerMaps.Remove(command);
            }
        }

        /// <summary>
        /// values is passed through as given, null included. A command with no handlers does
        /// nothing.
        /// </summary>
        public void InvokeService(MenuServiceCommand command, Dictionary<string, object> values = null)
        {
            if (!handlerMaps.ContainsKey(command))
            {
                return;
            }

            // Handlers are notified in registration order. A handler that registers or unregisters
            // for the same command during OnCommand changes the list, so a copy of it is enumerated.
            foreach (IMenuServiceHandler handler in new List<IMenuServiceHandler>(handlerMaps[command]))
            {
                FSLogger.Info($"Notify [{handler.GetType().Name}] {command.ToString()}");
                handler.OnCommand(command, values);
            }
        }
    }
}
