using System;

namespace Tizen.TV.Service.ContentService
{
    /// <summary>
    /// Enumerations of Content Database operation type.
    /// </summary>
    public enum ContentDBOperationType : uint
    {
        /// <summary>
        /// Undefined operations.
        /// </summary>
        Undefined = 0,
        /// <summary>
        ///  DeleteAll operations.
        /// </summary>
        DeleteAll,
        /// <summary>
        /// InsertTile operations.
        /// </summary>
        InsertTile,
        /// <summary>
        /// InsertSection operations.
        /// </summary>
        InsertSection,
        /// <summary>
        /// InsertAll operations.
        /// </summary>
        InsertAll,
        /// <summary>
        /// Modify operations.
        /// </summary>
        Modify
    };

    /// <summary>
    /// Represents the Content Database event which is provided as EventArgs.
    /// </summary>
    public class ContentDBEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the ContentDBEventArgs class.
        /// </summary>
        /// <param name="appPackageName">App package name of the event.</param>
        /// <param name="operationName">Operation of the content database.</param>
        /// <param name="number">ID of the event.</param>
        public ContentDBEventArgs(string appPackageName, ContentDBOperationType operationName, string number)
        {
            // Events built by ContentDBMessagePort always carry a non-empty package name, because
            // that callback drops messages without one.
            PackageName = appPackageName;
            Operation = operationName;
            // Holds the section id from the message. It is empty for DeleteAll, may be null or
            // empty for InsertAll, and otherwise is passed through unchanged.
            ID = number;
        }
        /// <summary>
        /// Gets the application package name.
        /// </summary>
        /// <remarks>
        /// If Operation is ContentDBOperationType.Undefined, this can be null.
        /// </remarks>
        public string PackageName { get; private set; }

        /// <summary>
        /// Gets the operation of the content database.
        /// </summary>
        public ContentDBOperationType Operation { get; private set; }

        /// <summary>
        /// Gets the id of the event.
        /// </summary>
        public string ID {get; private set;}
    }

    /// <summary>
    /// Represents the Content Database event which handles the event call back.
    /// </summary>
    public class ContentDBEvent : IDisposable
    {
        /// <summary>
        /// Each instance owns its own message port, but the handler list inside
        /// ContentDBMessagePort is static. Listeners added through one instance therefore receive
        /// events arriving on any port.
        /// </summary>
        private ContentDBMessagePort dbPort;

        /// <summary>
        /// Represents the Content Database event which handles the event call back.
        /// </summary>
        public event EventHandler<ContentDBEventArgs> EventReceived;

        /// <summary>
        /// Initialize a new instance of the ContentDBEvent class.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Cannot init content DB event port.</exception>
        /// <example>
        /// <code>
        /// using System;
        /// using System.Collections.Generic;
        /// using Tizen.TV.Service.ContentService;
        ///
        /// namespace PreviewTestService
        /// {
        ///     class Program
        ///     {
        ///         private ContentDBEvent dbEvent;
        ///         private bool isTerminated;
        ///         public static void Main()
        ///         {
        ///             Program p = new Program();
        ///             Console.WriteLine("Service Start");
        ///             p.RegisterEvent();
        ///             Console.WriteLine("RegisterEvnet");
        ///             while (!p.isTerminated) ;
        ///             p.UnRegisterEvent();
        ///             Console.WriteLine("Service Terminated");
        ///         }
        ///
        ///         public Program()
        ///         {
        ///             dbEvent = new ContentDBEvent();
        ///             isTerminated = false;
        ///         }
        ///
        ///         public void RegisterEvent()
        ///         {
        ///             dbEvent.EventReceived += DbEventReceived;
        ///             dbEvent.Listen();
        ///         }
        ///
        ///         public void UnRegisterEvent()
        ///         {
        ///             dbEvent.Dispose();
        ///         }
        ///
        ///         private void DbEventReceived(object sender, ContentDBEventArgs e)
        ///         {
        ///             Console.WriteLine("app package name {0} ", e.PackageName);
        ///             Console.WriteLine("Event id {0}", e.ID);
        ///             Console.WriteLine("Operation {0}", e.Operation);
        ///             isTerminated = true;
        ///         }
        ///     }
        /// }
        /// </code>
        /// </example>
        public ContentDBEvent()
        {
            // Creating the port registers a local message port with a counter-based name. Any
            // failure there surfaces from this constructor.
            dbPort = new ContentDBMessagePort();
        }

        /// <summary>
        /// Registers a content db event to be called.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Cannot init content DB event port.</exception>
        /// <example>
        /// <code>
        /// using System;
        /// using System.Collections.Generic;
        /// using Tizen.TV.Service.ContentService;
        ///
        /// namespace PreviewTestService
        /// {
        ///     class Program
        ///     {
        ///         private ContentDBEvent dbEvent;
        ///         private bool isTerminated;
        ///         public static void Main()
        ///         {
        ///             Program p = new Program();
        ///             Console.WriteLine("Service Start");
        ///             p.RegisterEvent();
        ///             Console.WriteLine("RegisterEvnet");
        ///             while (!p.isTerminated) ;
        ///             p.UnRegisterEvent();
        ///             Console.WriteLine("Service Terminated");
        ///         }
        ///
        ///         public Program()
        ///         {
        ///             dbEvent = new ContentDBEvent();
        ///             isTerminated = false;
        ///         }
        ///
        ///         public void RegisterEvent()
        ///         {
        ///             dbEvent.EventReceived += DbEventReceived;
        ///             dbEvent.Listen();
        ///         }
        ///
        ///         public void UnRegisterEvent()
        ///         {
        ///             dbEvent.Dispose();
        ///         }
        ///
        ///         private void DbEventReceived(object sender, ContentDBEventArgs e)
        ///         {
        ///             Console.WriteLine("app package name {0} ", e.PackageName);
        ///             Console.WriteLine("Event id {0}", e.ID);
        ///             Console.WriteLine("Operation {0}", e.Operation);
        ///             isTerminated = true;
        ///         }
        ///     }
        /// }
        /// </code>
        /// </example>
        public void Listen()
        {

            // Only the handlers subscribed at this moment are forwarded, as one combined delegate.
            // Handlers added to EventReceived after Listen never reach the port.
            if(EventReceived != null)
            {
                // Each call adds the delegate again, even when the port is already listening.
                // Every Listen therefore needs a matching StopListening, or events reach the
                // handlers more than once.
                dbPort.AddCallback(EventReceived);
            }

            try
            {
                dbPort.Listen();
            }
            catch (Exception err)
            {
                // Only the message text is kept. The original exception is not attached as the
                // inner exception.
                throw new System.InvalidOperationException(err.Message);
            }
        }

        /// <summary>
        /// Stops listening the event.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Cannot stop content DB event port.</exception>
        public void StopListening()
        {
            try
            {
                // The port is stopped before the handlers are removed. If stopping throws, the
                // handlers stay registered.
                dbPort.StopListening();
            }
            catch (Exception err)
            {
                throw new System.InvalidOperationException(err.Message);
            }

            if (EventReceived != null)
            {
                // Delegate removal only matches the same invocation list that was added. If
                // EventReceived gained or lost handlers since Listen, nothing is removed from the
                // static list.
                dbPort.RemoveCallback(EventReceived);
            }
        }

        /// <summary>
        /// Gets the port name.
        /// </summary>
        public string GetPortName()
        {
            // The name is preview_refresh_port followed by the counter value taken at creation,
            // for example preview_refresh_port7.
            return dbPort.GetPortName();
        }


        /// <summary>
        /// Dispose method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Disposal always goes through StopListening and can throw InvalidOperationException
            // from the port.
            StopListening();
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
