namespace Tizen.TV.Service.CoBA.Core
{
    using global::System.Collections.Generic;
    using global::System.Timers;

    /// <summary>
    /// Handler Manager
    /// </summary>
    /// <since_tizen> 6.5 </since_tizen>
    internal class HandlerManager
    {
        /// <summary>
        /// The single shared instance is created once, on first use of the type, and always handed
        /// out by GetInstance.
        /// </summary>
        private static readonly HandlerManager instance = new HandlerManager();
        private List<IReset> listReset = new List<IReset>();

        /// <summary>
        /// Get HandlerManager instance
        /// </summary>
        /// <returns>return Handler Manager instance</returns>
        /// <since_tizen> 6.5 </since_tizen>
        public static HandlerManager GetInstance()
        {
            // The privilege check runs on every call, before the instance is returned.
            Common.FSPrivilegeUtil.PrivilegeChecker();
            return instance;
        }

        /// <summary>
        /// Add Reset Listener object
        /// </summary>
        /// <param name="listener">listener to add</param>
        /// <since_tizen> 6.5 </since_tizen>
        public void AddResetListener(IReset listener)
        {
            // The add and remove calls lock the list, so registration from several threads does
            // not corrupt it.
            lock (this.listReset)
            {
                this.listReset.Add(listener);
            }
        }

        /// <summary>
        /// Remove Reset Listener object
        /// </summary>
        /// <param name="listener">listener to remove</param>
        /// <since_tizen> 6.5 </since_tizen>
        public void RemoveResetListener(IReset listener)
        {
            Common.FSLogger.DebugC(nameof(this.RemoveResetListener));
            lock (this.listReset)
            {
                this.listReset.Remove(listener);
            }
        }

        /// <summary>
        /// Invoke OnReset
        /// </summary>
        /// <param name="list">list invoke as parameter</param>
        /// <since_tizen> 6.5 </since_tizen>
        public void InvokeResetListener(ref List<string> list)
        {
            // The count is read outside the lock, so the logged value may differ from the number
            // of listeners actually called.
            Common.FSLogger.ErrorC("%d1", this.listReset.Count);
            List<IReset> nowlist;
            lock (this.listReset)
            {
                // The loop runs over a copy made under the lock, so a listener may add or remove
                // listeners during OnReset without breaking the loop.
                nowlist = new List<IReset>(this.listReset);
            }
            foreach (IReset ir in nowlist)
            {
                // Every listener gets the same list object. A change one listener makes to it is
                // seen by the listeners after it and by the caller.
                ir.OnReset(list);
            }
        }
    }
}
