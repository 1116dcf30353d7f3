using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Event data for spin and picker controls. The public fields start at default(EventTypes), 0
    /// and DateTime.MinValue until assigned.
    /// </summary>
    public class SpinControlEventArgs : EventArgs
    {
        /// <summary>
        /// Type of event
        /// </summary>
        public EventTypes EventType;

        /// <summary>
        /// Index of this event's source. It can be 0: YearAdd button, 1: YearMinus button
        /// 2: MonthAdd button, 3: MonthMinus button, 4: DateAdd button, 5: DateMinus button
        /// In case of picker component , it's PickerIndex
        /// </summary>
        public int SpinControlIndex;

        /// <summary>
        /// Date and Time which selected in label
        /// </summary>
        public DateTime CurrentDateTime;

        /// <summary>
        /// SpinControl class constructor
        /// </summary>
        public SpinControlEventArgs(PickerBase control)
        {
        }
    }
}
