using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>Handles a command registered with ServiceManager.</summary>
    public interface IHandleService
    {
        void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback);
    }

    /// <summary>
    /// Registry of named commands: a module registers a command with its handler, and any other
    /// module (or another process through IPC) invokes it by name and may get a reply.
    /// </summary>
    public class ServiceManager : Singleton<ServiceManager>
    {
        public delegate void ReplyCallback(object result);

        private sealed class Command
        {
            internal string name;
            internal string doc;
            internal IHandleService handler;
        }

        private readonly List<Command> commands = new List<Command>();

        private ServiceManager()
        {
        }

        /// <summary>Registers handler for command; the returned object unregisters it.</summary>
        public object RegisterCommand(string command, string doc, IHandleService handler)
        {
            if (string.IsNullOrEmpty(command) || handler == null)
            {
                return null;
            }
            Command c = new Command { name = command, doc = doc, handler = handler };
            lock (commands)
            {
                commands.Add(c);
            }
            FSLogger.DebugC("RegisterCommand %s1", command);
            return c;
        }

        public void UnregisterCommand(object registered)
        {
            lock (commands)
            {
                commands.Remove(registered as Command);
            }
        }

        /// <summary>Drops every registration of command made by handler.</summary>
        public void UnregisterServiceReady(string command, object handler)
        {
            lock (commands)
            {
                commands.RemoveAll(c => c.name == command && ReferenceEquals(c.handler, handler));
            }
        }

        /// <summary>True when a handler is registered for command.</summary>
        public bool IsServiceReady(string command)
        {
            lock (commands)
            {
                return commands.Exists(c => c.name == command);
            }
        }

        /// <summary>
        /// Hands command to its handlers (the latest registered first); false when none is
        /// registered. The handler replies through callback when it has a result.
        /// </summary>
        public bool InvokeService(string command, Dictionary<string, string> values = null, ReplyCallback callback = null)
        {
            List<Command> targets;
            lock (commands)
            {
                targets = commands.FindAll(c => c.name == command);
            }
            if (targets.Count == 0)
            {
                FSLogger.WarningC("No service for %s1", command);
                return false;
            }
            targets.Reverse();
            foreach (Command c in targets)
            {
                try
                {
                    c.handler.OnCommand(command, values ?? new Dictionary<string, string>(), callback);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            return true;
        }
    }
}
