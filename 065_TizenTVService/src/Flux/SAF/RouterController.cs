namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Keeps, per router id, the history of navigated views. Navigate creates the view through the
    /// router's createViewInstance (or takes the kept instance of a view left without IsDestroyView),
    /// pauses the current view (and hides it when the new one is a DEFAULT page), renders and shows
    /// the new one. Back hides the top view (destroying it when it was navigated with IsDestroyView,
    /// else keeping it for the next Navigate to that name), then shows the view below and resumes it
    /// with the ViewInfo of the navigation that covered it, whose currentViewInfo holds its focus.
    /// </summary>
    public class RouterController
    {
        private static readonly RouterController instance = new RouterController();

        private readonly Dictionary<string, RouterBase> routers = new Dictionary<string, RouterBase>();
        private readonly Dictionary<string, RouteInfoStack> histories = new Dictionary<string, RouteInfoStack>();
        private readonly Dictionary<string, IBaseView> viewCache = new Dictionary<string, IBaseView>();
        private string currentRouterId = "default";

        public static RouterController GetInstance()
        {
            return instance;
        }

        public void SetRouterInstance(RouterBase router)
        {
            if (router == null)
            {
                return;
            }

            SAFLogger.Log("router id = " + router.ID);
            routers[router.ID] = router;
        }

        /// <summary>
        /// A null or empty id means the router used last.
        /// </summary>
        private string resolveId(string id)
        {
            return string.IsNullOrEmpty(id) ? currentRouterId : id;
        }

        private RouteInfoStack getHistory(string id)
        {
            if (!histories.TryGetValue(id, out var stack))
            {
                stack = new RouteInfoStack();
                histories[id] = stack;
            }

            return stack;
        }

        public IBaseView Navigate(string id, string viewName, ViewInfo viewInfo = null, Type[] typeArr = null, object[] objArr = null)
        {
            id = resolveId(id);
            if (!routers.TryGetValue(id, out var router))
            {
                SAFLogger.E("no router with id " + id);
                return null;
            }

            currentRouterId = id;
            viewInfo = viewInfo ?? new ViewInfo();
            var nav = viewInfo.navigateViewInfo;
            var history = getHistory(id);
            var top = history.Peek();

            bool created = false;
            string cacheKey = id + "/" + viewName;
            if (!viewCache.TryGetValue(cacheKey, out var view) || isInHistory(history, view))
            {
                view = router.createViewInstance(viewName, typeArr, objArr);
                created = true;
            }
            else
            {
                viewCache.Remove(cacheKey);
            }

            if (view == null)
            {
                SAFLogger.E("view " + viewName + " cannot be created");
                return null;
            }

            SAFLogger.Log("navigate " + top?.viewName + " -> " + viewName + ", type = " + nav.ViewType + ", replace = " + nav.IsReplaceHistory);
            if (top != null)
            {
                top.viewInstance?.PauseView(viewInfo);
                if (nav.IsReplaceHistory)
                {
                    history.Pop();
                    leaveView(id, top, viewInfo);
                }
                else if (nav.ViewType == ViewType.DEFAULT)
                {
                    top.viewInstance?.HideView(viewInfo);
                }
            }

            history.Push(new RouteInfo { viewInfo = viewInfo, viewInstance = view, viewName = viewName });
            if (created)
            {
                view.RenderView(viewInfo);
            }

            view.ShowView(viewInfo);
            return view;
        }

        private static bool isInHistory(RouteInfoStack history, IBaseView view)
        {
            for (int depth = 1; depth <= history.Count; depth++)
            {
                if (history.Peek(depth).viewInstance == view)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hides a view taken off the history; destroys it when it was navigated with IsDestroyView,
        /// else keeps it for reuse.
        /// </summary>
        private void leaveView(string id, RouteInfo route, ViewInfo viewInfo)
        {
            var view = route.viewInstance;
            if (view == null)
            {
                return;
            }

            view.HideView(viewInfo);
            if (route.viewInfo != null && route.viewInfo.navigateViewInfo.IsDestroyView)
            {
                view.DestroyView(viewInfo);
            }
            else
            {
                viewCache[id + "/" + route.viewName] = view;
            }
        }

        /// <summary>
        /// Leaves the top view. With resumePrevious the view below is shown and resumed. The first
        /// page of a history is never left.
        /// </summary>
        public void Back(string id, bool resumePrevious)
        {
            id = resolveId(id);
            var history = getHistory(id);
            if (history.Count <= 1)
            {
                SAFLogger.Log("only " + history.Count + " view in history of " + id + ", can't back");
                return;
            }

            var top = history.Pop();
            leaveView(id, top, top.viewInfo);
            var below = history.Peek();
            if (resumePrevious && below?.viewInstance != null)
            {
                below.viewInstance.ShowView(top.viewInfo);
                below.viewInstance.ResumeView(top.viewInfo);
            }
        }

        /// <summary>
        /// Leaves the top depth views and resumes the one then on top.
        /// </summary>
        public void Back(string id, int depth)
        {
            id = resolveId(id);
            for (int i = 0; i < depth; i++)
            {
                Back(id, i == depth - 1);
            }
        }

        public int GetListCount(string id)
        {
            id = resolveId(id);
            return histories.TryGetValue(id, out var stack) ? stack.Count : 0;
        }

        public IBaseView GetCurrentView()
        {
            return histories.TryGetValue(currentRouterId, out var stack) ? stack.Peek()?.viewInstance : null;
        }

        /// <summary>
        /// Destroys every view in the history (top first) and empties it; with clearCache also the
        /// views kept for reuse.
        /// </summary>
        public void ClearHistory(string id, bool clearCache = false)
        {
            id = resolveId(id);
            var history = getHistory(id);
            while (history.Count > 0)
            {
                var route = history.Pop();
                route.viewInstance?.HideView(route.viewInfo);
                route.viewInstance?.DestroyView(route.viewInfo);
            }

            if (clearCache)
            {
                string prefix = id + "/";
                foreach (var key in viewCache.Keys.Where(k => k.StartsWith(prefix)).ToList())
                {
                    viewCache[key].DestroyView();
                    viewCache.Remove(key);
                }
            }
        }
    }
}
