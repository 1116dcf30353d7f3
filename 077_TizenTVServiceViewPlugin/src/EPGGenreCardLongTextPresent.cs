/*
 * Genre card preset that keeps the parent layout and swaps only the main text box to a single-line
 * style.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin
{
    class EPGGenreCardLongTextPresent : EPGGenreCardPresent
    {
        //set textbox type
        protected override string GetTextBoxType()
        {
            return "C_TextBoxSingleLine_01";
        }
    }
}
