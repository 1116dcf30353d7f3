/*
 * Binds this manager to a Bixby assembly loaded at run time by reflection, and routes that
 * assembly's action requests to the registered handlers. LoadBixby loads the DLL and creates its
 * Bixby object. It then caches three of its methods and reads its per-action handler map.
 * SetBixbyAction and UnsetBixbyAction put or clear the static BixbyActionHandler in that map for
 * an action id. When a request arrives, BixbyActionHandler reads its parameters, finds the handler
 * for the (actionId, item) pair and copies that handler's response back into the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public partial class BixbyManager
    {
        /// <summary>
        /// Reflected properties of the Bixby type, set by LoadBixby; loading fails unless both are
        /// found.
        /// </summary>
        private PropertyInfo Instance = null;
        private PropertyInfo ActionExecutionRequestedEventHandler = null;

        /// <summary>
        /// Cached Bixby methods keyed by enum, filled by LoadBixby; the Complete methods and
        /// Dispose look them up here, so a failed load makes them log an exception instead of
        /// calling anything.
        /// </summary>
        private Dictionary<BixbyMethods, MethodInfo> methods = null;
        /// <summary>
        /// Instance of the loaded Bixby type that every cached method is invoked on; reset to null
        /// when loading fails.
        /// </summary>
        private object bixbyObj = null;
        /// <summary>
        /// Value read from the ActionExecutionRequestedEventHandler property, an indexed map from
        /// action id to handler delegate that is written through its Item indexer.
        /// </summary>
        private object ExecutionRequestHandlerMap = null;

        /// <summary>
        /// Action ids whose handler is currently set in the map, so each id is written only once.
        /// </summary>
        private List<string> actionIds = null;

        private BixbyManager()
        {
            methods = new Dictionary<BixbyMethods, MethodInfo>();
            actionIds = new List<string>();
        }

        /// <summary>
        /// If loading failed, the Dispose lookup fails and is only logged, so finalization still
        /// completes.
        /// </summary>
        ~BixbyManager()
        {
            Dispose();

            methods = null;
            bixbyObj = null;
            actionIds = null;
        }

        private void SetBixbyAction(string actionId)
        {
            FSLogger.Debug("");

            // GetMethod throws unless exactly one public method has this name, and the exception
            // leaves this method before any map write.
            MethodInfo method = GetMethod(typeof(BixbyManager), "BixbyActionHandler");
            if (ExecutionRequestHandlerMap != null)
            {
                // Item is the indexer's property name; setting it with an index argument performs
                // map[actionId] = handler.
                PropertyInfo actionHandler = ExecutionRequestHandlerMap.GetType().GetProperty("Item");
                if (actionHandler != null)
                {
                    if (!actionIds.Contains(actionId))
                    {
                        // Creates a delegate of the indexer's own delegate type bound to the
                        // static handler, which requires BixbyActionHandler's (object, object)
                        // signature to fit that type.
                        Delegate handler = Delegate.CreateDelegate(actionHandler.PropertyType, method);

                        actionHandler.SetValue(ExecutionRequestHandlerMap, handler, new object[] { actionId });
                        // Recorded after the write, so a second call for the same id is skipped
                        // and logged.
                        actionIds.Add(actionId);
                    }
                    else
                    {
                        FSLogger.Debug("ActionId is already registered : " + actionId);
                    }
                }
            }
            else
            {
                FSLogger.Debug("ExecutionRequestHandlerMap is null");
            }
        }

        private void UnsetBixbyAction(string actionId)
        {
            FSLogger.Debug("");

            if (ExecutionRequestHandlerMap != null)
            {
                PropertyInfo actionHandler = ExecutionRequestHandlerMap.GetType().GetProperty("Item");
                if(actionHandler != null)
                {
                    // Writing null through the indexer clears the map entry for this id.
                    actionHandler.SetValue(ExecutionRequestHandlerMap, null, new object[] { actionId });
                }

                // Forgetting the id lets a later SetBixbyAction register it again.
                if (actionIds.Contains(actionId))
                {
                    actionIds.Remove(actionId);
                }
            }
            else
            {
                FSLogger.Debug("ExecutionRequestHandlerMap is null");
            }
        }

        private void CompleteApplicationStateRequestHandler(int appStateHandlerKey, string appState)
        {
            try
            {
                FSLogger.Debug("CompleteApplicationStateRequestHandler : " + appStateHandlerKey + ", " + appState);
                object[] i = { appStateHandlerKey, appState };
                // Arguments follow the reflected method's parameter order: the key first, then the
                // state text.
                methods[BixbyMethods.CompleteApplicationStateRequestHandler].Invoke(bixbyObj, i);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public void CompleteExecutionRequestHandler(int actionHandlerkey, string response)
        {
            try
            {
                FSLogger.Error("CompleteExecutionRequestHandler : " + actionHandlerkey + ", " + response);
                object[] i = { actionHandlerkey, response };
                methods[BixbyMethods.CompleteExecutionRequestHandler].Invoke(bixbyObj, i);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void Dispose()
        {
            try
            {
                FSLogger.Debug("Dispose");
                // Null arguments call the parameterless Dispose; a missing entry or an invocation
                // error is logged, not thrown.
                methods[BixbyMethods.Dispose].Invoke(bixbyObj, null);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Static, so it can be bound without a target and must reach the manager through the
        /// singleton. The request argument is read by reflection because its type comes from the
        /// loaded assembly; any failure is logged and swallowed.
        /// </summary>
        public static void BixbyActionHandler(object sender, object e)
        {
            try
            {
                using (CheckTime t = new CheckTime("BixbyActionHandler"))
                {
                    PropertyInfo parametersProperty = e.GetType().GetProperty("Parameters");
                    Bundle parameters = parametersProperty.GetValue(e, null) as Bundle;
                    // Without the bundle no lookup key can be formed, so the request is abandoned.
                    if (parameters == null) throw new Exception("Parameters is null");

                    PropertyInfo actionHandlerKeyProperty = e.GetType().GetProperty("ActionHandlerKey");
                    int actionHandlerKey = Convert.ToInt32(actionHandlerKeyProperty.GetValue(e, null));


                    string actionId = parameters.GetItem<string>("actionId");
                    string item = parameters.GetItem<string>("item");
                    // The lookup matches both strings; for example, actionId "power" with item
                    // "on" finds only a handler registered for that same pair.
                    BixbyManager.ActionKey key = new BixbyManager.ActionKey(actionId, item);

                    FSLogger.Error("actionId:" + key.ActionId + ", item:" + key.Item + ", action:" + parameters.GetItem<string>("action"));

                    // When no handler matches, the request's Response is left untouched.
                    IBixbyHandler handler = Singleton<BixbyManager>.GetInstance().BixbyHandler(key);
                    if (handler != null)
                    {
                        BixbyActionRequestEventArgs args = new BixbyActionRequestEventArgs();
                        args.ActionHandlerKey = actionHandlerKey;
                        args.Parameters = parameters;

                        Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.CallerAppId, "org.tizen.voice-client");
                        // The handler is expected to fill args.Response, which is copied back
                        // below.
                        handler.OnBixbyAction(args);

                        PropertyInfo responseProperty = e.GetType().GetProperty("Response");
                        // Response is written only if the request type exposes such a property.
                        if (responseProperty != null)
                        {
                            responseProperty.SetValue(e, args.Response);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                FSLogger.Exception(err);
            }
        }

        private IBixbyHandler BixbyHandler(ActionKey actionKey)
        {
            IBixbyHandler handler = null;

            // Locks the same dictionary as RegisterHandler and UnregisterHandler, so a lookup
            // never overlaps a registration change.
            lock (bixbyHandler)
            {
                if (bixbyHandler.ContainsKey(actionKey))
                {
                    handler = bixbyHandler[actionKey];
                }
            }

            return handler;
        }

        private MethodInfo GetMethod(Type type, string methodName)
        {
            FSLogger.Debug("GetMethod " + methodName + " in " + type.Name);
            // GetMethods returns public methods only; overloads that share the name each count, so
            // they also cause the throw.
            var methods = type.GetMethods().Where(method => method.Name == methodName);
            if (methods.Count() == 1) return methods.Single();
            throw new Exception(string.Format("Method not found!! Type={0} MethodName={1}", type, methodName));
        }

        private bool LoadBixby()
        {
            try
            {
                // The path is plain concatenation, so DB.PATH_ROOT must end with a separator.
                string target_dll = DB.PATH_ROOT + "bin/" + "Tizen.Bixby.dll"; // dll 이름
                FSLogger.Debug("load : " + target_dll);

                var assmbly = Assembly.LoadFile(target_dll);
                if (assmbly != null)
                {
                    // If no exported type is named Bixby, TargetType is null and CreateInstance
                    // throws, which the catch turns into a false result; passing true also allows
                    // a non-public constructor.
                    var TargetType = assmbly.ExportedTypes.FirstOrDefault(type => type.Name == "Bixby");
                    bixbyObj = Activator.CreateInstance(TargetType, true);
                }

                if (bixbyObj != null)
                {
                    MethodInfo[] methodInfos = bixbyObj.GetType().GetMethods();
                    foreach (var method in methodInfos)
                    {
                        FSLogger.Debug("Method : " + method.Name);
                        // A second method with one of these names throws on the duplicate
                        // dictionary key, which also ends in a false result.
                        switch (method.Name)
                        {
                            case "CompleteApplicationStateRequestHandler":
                                methods.Add(BixbyMethods.CompleteApplicationStateRequestHandler, method);
                                break;

                            case "CompleteExecutionRequestHandler":
                                methods.Add(BixbyMethods.CompleteExecutionRequestHandler, method);
                                break;

                            case "Dispose":
                                methods.Add(BixbyMethods.Dispose, method);
                                break;
                        }
                    }

                    // Each of the three names must have matched exactly once.
                    if (methods.Count != 3) throw new Exception("BixbyMethod is missing");

                    var propertyInfos = bixbyObj.GetType().GetProperties();
                    foreach (var property in propertyInfos)
                    {
                        FSLogger.Debug("Property : " + property.Name);
                        switch (property.Name)
                        {
                            case "Instance":
                                Instance = property;
                                break;

                            case "ActionExecutionRequestedEventHandler":
                                ActionExecutionRequestedEventHandler = property;
                                // The map is read once here and reused for every later action
                                // registration.
                                ExecutionRequestHandlerMap = ActionExecutionRequestedEventHandler.GetValue(bixbyObj, null);
                                break;
                        }
                    }

                    if (Instance == null || ActionExecutionRequestedEventHandler == null || ExecutionRequestHandlerMap == null)
                        throw new Exception("BixbyProperty is missing");

                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);

                // Clearing the object makes later reflected calls fail and be logged rather than
                // run against a partly loaded instance.
                bixbyObj = null;
                return false;
            }

            return false;
        }
    }
}
