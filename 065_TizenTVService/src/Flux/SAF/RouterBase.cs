/*
 * Routing support for views. RouteInfo pairs a view's info, instance and name. RouteInfoStack is a
 * list-backed last-in-first-out stack that can peek below its top. RouterBase identifies a router
 * by ID and forwards Navigate and Back to the RouterController singleton, always passing that ID
 * so the controller can work on this router's history. Subclasses override createViewInstance to
 * build views by name.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Flux.SAF
{
    public class RouteInfo
    {
        public ViewInfo viewInfo;
        public IBaseView viewInstance;

        public string viewName;
    }

    public class RouteInfoStack
    {
        private List<RouteInfo> infoStack = new List<RouteInfo>();

        public int Count
        {
            get
            {
                return infoStack.Count;
            }
        }

        /// <summary>
        /// Depth counts from 1 at the top. With three entries, Peek(1) returns index 2 and Peek(2)
        /// returns index 1, while Peek(4) returns null because Count - depth is negative.
        /// </summary>
        public RouteInfo Peek(int depth = 1)
        {
            RouteInfo result = null;
            if ((Count - depth) >= 0)
            {
                result = infoStack[Count - depth];
            }

            return result;
        }

        /// <summary>
        /// On an empty stack this returns null instead of throwing.
        /// </summary>
        public RouteInfo Pop()
        {
            RouteInfo result = null;
            if (Count > 0)
            {
                result = Peek();
                infoStack.RemoveAt(infoStack.Count - 1);
            }

            return result;
        }

        public void Push(RouteInfo obj)
        {
            infoStack.Add(obj);
        }

        public void Clear()
        {
            infoStack.Clear();
        }

        /// <summary>
        /// The == between a RouteInfo and an object compares references, so only the same instance
        /// matches.
        /// </summary>
        public bool Contains(object obj) {

            bool retValue = false;
            foreach(RouteInfo info in infoStack)
            {
                if(info == obj)
                {
                    retValue = true;
                    break;
                }
            }

            return retValue;
        }
    }

    public class RouterBase
    {
        private string UId = "";
        /// <summary>
        /// An empty id becomes "default", so every router built without an id shares that ID in
        /// RouterController.
        /// </summary>
        public RouterBase(string id = "")
        {
            if (id == "")
            {
                UId = "default";
            } else
            {
                UId = id;
            }
        }

        public string ID
        {
            get
            {
                return UId;
            }
        }

        /// <summary>
        /// The base returns null, and subclasses supply the name-to-view mapping.
        /// </summary>
        public virtual IBaseView createViewInstance(string viewName, Type[] typeArr = null, object[] objArr = null)
        {
            return null;
        }

        public virtual IBaseView Navigate(string routerClassName, ViewInfo viewInfo = null, Type[] typeArr = null, object[] objArr = null)
        {
            SAFLogger.Log(viewInfo?.currentViewInfo.FocusWidget != null ? "focus = " + viewInfo.currentViewInfo.FocusWidget : "");
            SAFLogger.Log("Navigate this.ID= " + this.ID);
            // The returned view comes straight from the controller.
            IBaseView retView = RouterController.GetInstance().Navigate(this.ID, routerClassName, viewInfo, typeArr, objArr);

            return retView;
        }

        public virtual void Back()
        {
            SAFLogger.Log("Navigate Back, this.ID= " + this.ID);
            RouterController.GetInstance().Back(this.ID, true);
        }

        /// <summary>
        /// Clamps the requested depth against this router's history count. For example, with 4
        /// pages, depth 6 becomes Back(ID, 3) and lands on the first page, depth 2 goes back 2, and
        /// a history of 1 page returns at once.
        /// </summary>
        public virtual void Back(int depth)
        {
            SAFLogger.Log("depth = " + depth);

            if (depth <= 0)
            {
                return;
            }

            int curHistoryCount = RouterController.GetInstance().GetListCount(this.ID);
            SAFLogger.Log(this.ID + " history page count = " + curHistoryCount);
            if (curHistoryCount == 1) {
                SAFLogger.Log("only one history view, can't back. return");
                return;
            }

            // Going back count - 1 steps keeps the first page as the one shown.
            if (depth >= curHistoryCount)
            {
                SAFLogger.Log(depth + " is greater than history page count, back to the 1rt page ");
                RouterController.GetInstance().Back(this.ID, curHistoryCount - 1);
                return;
            }

            RouterController.GetInstance().Back(this.ID, depth);
        }
    }
}
