using System;
using System.Reflection;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// route controller
    /// 
    /// </summary>
    class MCRouter : RouterBase
    {
        private string strNameSpace = "Tizen.TV.Service.MyContents";

        /// <summary>
        /// constructor
        /// </summary>
        private MCRouter() : base("")
        {
            // Registers this router with RouterController when the static instance is built, so
            // SAF routes view creation through createViewInstance.
            init();
        }

        /// <summary>
        /// init
        /// </summary>
        private void init()
        {
            RouterController.GetInstance().SetRouterInstance(this);
        }

        /// <summary>
        /// Singleton instance of MCRouter. Used to get the instance instead of a new 
        /// instantiation for performance
        /// </summary>
        /// <returns>The singleton instance of view stack manager</returns>
        private static MCRouter Instance = new MCRouter();

        /// <summary>
        /// GetInstance
        /// </summary>
        /// <returns>Returns the singleton instance.</returns>
        public static MCRouter GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// get view stack depth
        /// </summary>
        /// <returns>stack depth</returns>
        public int GetViewStackDep()
        {
            return RouterController.GetInstance().GetListCount(null);
        }

        /// <summary>
        /// Creates an IBaseView object with a speicfic type. The object 
        /// created will either be an Activity, a ViewGroup or else a 
        /// View depending on the RITView attribute. This function also performs any 
        /// initialization required for the view to be managed by SAF.
        /// </summary>
        /// <param name="viewName">Name of the View class. The instantiated class must either 
        /// be an Acivity.</param>
        /// <param name="typeArr">Type array defining the params to call 
        /// the constructor</param>
        /// <param name="objArr">Parameters the constructor needs to 
        /// be called</param>
        /// <returns></returns>
        /// <remarks>If typeArr and objArr are not given or are empty, the constructor
        /// is called with no params.</remarks>
        public override IBaseView createViewInstance(string viewName, Type[] typeArr = null, object[] objArr = null)
        {
            MCLogger.E("createView");
            Type type;
            bool bDefaultCtor = true;
            // viewName is a bare class name. It resolves only for types in this namespace that
            // Type.GetType can find from this assembly.
            string strClass = strNameSpace + "." + viewName;

            MCLogger.E(" strClass = [" + strClass + "]");


            type = Type.GetType(strClass);

            MCLogger.E($" type = [{type}]");

            if (type != null)
            {
                // Parameters are used only when both arrays are non-empty and equal in length.
                // Otherwise the parameterless constructor is used.
                if ((typeArr != null) && (objArr != null) &&
                    (typeArr.Length > 0) && (objArr.Length == typeArr.Length))
                {
                    // Ctor with params
                    bDefaultCtor = false;
                    ConstructorInfo ctor = type.GetConstructor(typeArr);

                    if (ctor == null)
                    {
                        MCLogger.E(" Not find constructor includes specified parameter");

                        // When no constructor matches typeArr, the parameterless one is used and
                        // objArr is ignored. That call throws if the type has no default
                        // constructor.
                        bDefaultCtor = true;// If not find the close the specified constructor, the default constructor is applied
                    }

                }
                if (!bDefaultCtor)
                {
                    // Invoke ctor with params
                    MCLogger.E("CreateInstance:" + strClass + " with parameter");
                    object viewClass = Activator.CreateInstance(type, objArr);

                    // A type that does not implement IBaseView yields null here, although an
                    // instance was created.
                    return viewClass as IBaseView;
                }
                else
                {
                    // Invoke default ctor
                    MCLogger.E("CreateInstance:" + strClass + " with non-parameter");
                    object viewClass = Activator.CreateInstance(type);

                    return viewClass as IBaseView;
                }

            }

            MCLogger.E("type is null");
            return null;
        }

        /// <summary>
        /// get current view name
        /// </summary>
        /// <returns>current view name</returns>
        public string GetCurViewName()
        {
            MCLogger.E("");
            string sCurViewName = "";
            IBaseView curView = RouterController.GetInstance().GetCurrentView();
            if (curView != null)
            {
                MCLogger.E("curView.GetType:" + curView.GetType()?.ToString());
                string namefilter = curView.GetType()?.ToString();

                // Keeps the text after the last '.', so
                // "Tizen.TV.Service.MyContents.MCInfoPopupView" becomes "MCInfoPopupView". With no
                // view, this returns "".
                sCurViewName = namefilter?.Substring(namefilter.LastIndexOf('.') + 1);
            }
            MCLogger.E("curViewName = [" + sCurViewName + "]");
            return sCurViewName;
        }

        /// <summary>
        /// get current view
        /// </summary>
        /// <returns>current view</returns>
        public IBaseView GetCurrentView()
        {
            MCLogger.E("");

            IBaseView curView = RouterController.GetInstance().GetCurrentView();
            return curView != null ? curView : null;
        }

        /// <summary>
        /// ClearHistory
        /// </summary>
        /// <param name="clearCache">clearCache</param>
        public void ClearHistory(bool clearCache = false)
        {
            MCLogger.E("");
            RouterController.GetInstance().ClearHistory(null, clearCache);
        }
    }
}
