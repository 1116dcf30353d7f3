/*
 * Holds the footer model and hands it to a bound callback whenever a property change is raised. A
 * "SetFootviewModel" mediator event stores the model and raises the change, and a "FilterChange"
 * event updates ContentType. BindCmd must be called before any change is raised, because
 * ChangeContent invokes the callback without a null check.
 */
using Tizen.TV.Service.Flux.SAF;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace Tizen.TV.Service.MyContents
{
    class MCFootViewModel : ModelBase
    {
        private MCFootModel footModel;
        private UpdateInforAera cb = null;

        public MCCommonDefine.ContentViewType ContentType { get; set; } = MCCommonDefine.ContentViewType.ALL;

        public MCFootViewModel()
        {
            MCLogger.E("MCFootViewModel");

            EventMediator.On("SetFootviewModel", setValue);
            EventMediator.On("FilterChange", onContentTypeChange);

            PropertyChanged += ChangeContent;
        }

        private void onContentTypeChange(object o)
        {
            MCLogger.E("onContentTypeChange  type:" + ((int)o).ToString());
            // The payload must be a boxed int; any other type throws InvalidCastException when it
            // is unboxed.
            MCCommonDefine.ContentViewType type = (MCCommonDefine.ContentViewType)((int)o);
            ContentType = type;
        }

        private void setValue(object o)
        {
            MCLogger.E("setValue ");
            MCFootModel model = (MCFootModel)o;
            footModel = model;

            SetProperty<MCFootModel>(ref footModel, model, "footModel");
        }

        /// <summary>
        /// Assigns without raising PropertyChanged, so the bound callback is not invoked.
        /// </summary>
        public void UpdateValue(MCFootModel value)
        {
            footModel = value;
        }

        public void BindCmd(UpdateInforAera cb)
        {
            this.cb = cb;
        }
        public void ChangeContent(object sender, PropertyChangedEventArgs arg)
        {
            MCLogger.E("ChangeContent");
            cb(footModel);
        }

        public delegate void UpdateInforAera(MCFootModel footModel);
    }
}
