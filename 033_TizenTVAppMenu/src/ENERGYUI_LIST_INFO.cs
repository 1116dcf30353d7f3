/*
 * Holds four public string lists: previous and selected values, each with a matching Except list.
 * The constructor stores the passed references without copying, so callers sharing these lists see
 * each other's changes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.NUI.Components;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.System;
using Newtonsoft.Json;
using Tizen.TV.Application.Utility;
using Tizen.TV.System;

namespace Tizen.TV.App.Menu
{
    public class ENERGYUI_LIST_INFO
    {
        public List<string> previousValue;
        public List<string> previousValueExcept;
        public List<string> selectedValue;
        public List<string> selectedValueExcept;
        
        public ENERGYUI_LIST_INFO(List<string> previousValue, List<string> previousValueExcept, List<string> selectedValue, List<string> selectedValueExcept)
        {
            this.previousValue = previousValue;
            this.previousValueExcept = previousValueExcept;
            this.selectedValue = selectedValue;
            this.selectedValueExcept = selectedValueExcept;
        }
    }
}
