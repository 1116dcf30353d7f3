using System;
using System.Collections.Generic;
using Tizen.TV.App.ChannelList.Common;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>What a button handler asks the app to do.</summary>
    public enum HandlerAction
    {
        AddChannelsPopupShow,
        AddChannelsPopupHide,
    }

    /// <summary>The owner of the button handlers: the view models they act on, activation and handler actions.</summary>
    public interface IButtonHandlerController : IDisposable
    {
        ChannelListViewModel ChannelListViewModel { get; }
        CategoryViewModel CategoryViewModel { get; }
        event Action<HandlerAction, object> OnHandlerActionEvent;
        void Activate();
        void Deactivate();
        void ResetController(ChannelListViewModel channelListViewModel, CategoryViewModel categoryViewModel);
        void SendHandlerAction(HandlerAction action, object data);
    }

    /// <summary>Base of the handlers of the action buttons: they reach the view models through the controller.</summary>
    internal abstract class AbstractHandler : IDisposable
    {
        protected readonly IButtonHandlerController controller;

        protected AbstractHandler(IButtonHandlerController controller)
        {
            this.controller = controller;
        }

        public ChannelListViewModel ChannelListViewModel => controller.ChannelListViewModel;

        public CategoryViewModel CategoryViewModel => controller.CategoryViewModel;

        public virtual void Dispose() { }

        public virtual void OnControllerActivated() { }

        public virtual void OnControllerDeactivated() { }
    }

    /// <summary>
    /// Creates the handlers of the action buttons (change number/order, delete/restore, remove favourite,
    /// rename channel, rename favourites, search, restore TV Plus, add favourites, lock/unlock) and hands activation on to them. While active it
    /// passes each button's event (what ButtonManager sends) on as the event its handler listens to.
    /// </summary>
    internal class ButtonHandlers : IButtonHandlerController
    {
        private static readonly (Event button, Event handler)[] ButtonEvents =
        {
            (Event.ChangeChannelNumberClicked, Event.ButtonNumberOrder),
            (Event.DeleteOrRestoreClicked, Event.RestoreDeleteButtonClicked),
            (Event.RemoveFavorite, Event.BUTTON_REMOVE_FAVORITE_LIST_REGISTERED),
            (Event.RenameChannelClicked, Event.BUTTON_RENAME_CHANNEL_REGISTERED),
            (Event.RenameFavoriteListClicked, Event.BUTTON_RENAME_FAVORITE_LIST_REGISTERED),
            (Event.SearchClicked, Event.SEARCH_BUTTON_CLICKED),
            (Event.RequestRestoreTVPlus, Event.RESTORE_TV_PLUS_BUTTON_CLICKED),
            (Event.LockClicked, Event.LockUnlockButtonClicked),
        };

        private readonly List<AbstractHandler> handlers = new List<AbstractHandler>();
        private readonly List<(Event, EventManager.EventCallback)> forwards = new List<(Event, EventManager.EventCallback)>();
        private bool active;

        public ButtonHandlers(ChannelListViewModel channelListViewModel, CategoryViewModel categoryViewModel)
        {
            ChannelListViewModel = channelListViewModel;
            CategoryViewModel = categoryViewModel;
            handlers.Add(new ChangeNumberAndOrderHandler(this));
            handlers.Add(new RestoreDeleteHandler(this));
            handlers.Add(new RemoveFavoriteHandler(this));
            handlers.Add(new RenameChannelHandler(this));
            handlers.Add(new RenameFavoritesHandler(this));
            handlers.Add(new SearchHandler(this));
            handlers.Add(new TVPlusRestoreHandler(this));
            handlers.Add(new AddFavoritesHandler(this));
            handlers.Add(new LockUnlockHandler(this));
            Activate();
        }

        public ChannelListViewModel ChannelListViewModel { get; private set; }

        public CategoryViewModel CategoryViewModel { get; private set; }

        public event Action<HandlerAction, object> OnHandlerActionEvent;

        public void Activate()
        {
            if (active)
            {
                return;
            }
            active = true;
            foreach (var (button, handler) in ButtonEvents)
            {
                Event target = handler;
                EventManager.EventCallback forward = (eventData, userData) => EventManager.Instance.SendEvent(target, eventData);
                EventManager.Instance.RegisterEvent(button, forward);
                forwards.Add((button, forward));
            }
            foreach (var handler in handlers)
            {
                handler.OnControllerActivated();
            }
        }

        public void Deactivate()
        {
            if (!active)
            {
                return;
            }
            active = false;
            foreach (var (button, forward) in forwards)
            {
                EventManager.Instance.UnregisterEvent(button, forward);
            }
            forwards.Clear();
            foreach (var handler in handlers)
            {
                handler.OnControllerDeactivated();
            }
        }

        public void ResetController(ChannelListViewModel channelListViewModel, CategoryViewModel categoryViewModel)
        {
            Deactivate();
            ChannelListViewModel = channelListViewModel;
            CategoryViewModel = categoryViewModel;
            Activate();
        }

        public void SendHandlerAction(HandlerAction action, object data) => OnHandlerActionEvent?.Invoke(action, data);

        public void Dispose()
        {
            Deactivate();
            foreach (var handler in handlers)
            {
                handler.Dispose();
            }
            handlers.Clear();
        }
    }
}
