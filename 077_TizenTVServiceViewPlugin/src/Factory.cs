using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// IViewPluginFactory 의 구현 클래스로서, GetViewPlugin() 함수의 구현에서는 이 Service Process (TPK) 에서 사용할 모든
    ///  Class 의 Class ID (CLASS_ID) 와, Doxygen string 을 ViewPluginVersionManager (vvm) 에 등록하여 준다.
    /// </summary>
    public sealed class Factory : IViewPluginFactory
    {
        /// <summary>
        /// IViewPluginFactory 의 GetViewPlugin() 구현 함수이다. Class ID / doxygen / 버전은 하기와 동일하다.
        /// VPEPGLauncherOnlyTile.CLASS_ID , VPEPGLauncherOnlyTile.DOXYGEN , 1
        /// VPEPGLauncherTile.CLASS_ID , VPEPGLauncherTile.DOXYGEN , 1
        /// VPEPGGenreTile.CLASS_ID , VPEPGGenreTile.DOXYGEN , 1
        /// VPEPGGenreLongTextTile.CLASS_ID , VPEPGGenreTile.DOXYGEN , 1
        /// </summary>
        /// <param name="vvm"> ViewPlugin 들을 등록할 ViewPluginVersionManager 이다 </param>
        /// <returns>성공여부를 반환한다</returns>
        public bool GetViewPlugin(ref ViewPluginVersionManager vvm)
        {
            // Registers all four tile types and always reports true; a failed Add is only logged
            // by AddViewPlugin and does not stop the remaining registrations.
            FSLogger.Info(Const.LOG_TAG + "Add EPGTile ViewPlugin");

            // add the EPG launcher only tile
            AddViewPlugin(ref vvm, VPEPGLauncherOnlyTile.CLASS_ID, VPEPGLauncherOnlyTile.DOXYGEN, 1, VPEPGLauncherOnlyTile.Alloc);

            // add the EPG launcher tile
            AddViewPlugin(ref vvm, VPEPGLauncherTile.CLASS_ID, VPEPGLauncherTile.DOXYGEN, 1, VPEPGLauncherTile.Alloc);

            // add the EPG genre tile
            AddViewPlugin(ref vvm, VPEPGGenreTile.CLASS_ID, VPEPGGenreTile.DOXYGEN, 1, VPEPGGenreTile.Alloc);

            // add the EPG genre tile (long text)
            AddViewPlugin(ref vvm, VPEPGGenreLongTextTile.CLASS_ID, VPEPGGenreTile.DOXYGEN, 1, VPEPGGenreLongTextTile.Alloc);


            // The return value does not reflect individual registration failures, so callers
            // cannot learn from it which tile types are missing.
            return true;
        }

        /// <summary>
        /// Wraps the Alloc delegate and version in a ViewPluginAgent and adds it under classID; the
        /// 9999999 and 9.999999e+06 arguments fill unused slots of the fixed-arity InfoC and ErrorC
        /// logging calls.
        /// </summary>
        private void AddViewPlugin(ref ViewPluginVersionManager vvm, string classID, string doxygen, int version, DelegateFork function)
        {
            // Add returning false is treated as non-fatal, so a duplicate or rejected class ID
            // leaves the previously registered plugin in place.
            if(!vvm.Add( classID, new ViewPluginAgent(function, version), doxygen))
            {
                FSLogger.ErrorC(Const.LOG_TAG + "Add:%s1 version:%d fail", (long)version, 9999999L, 9999999L, 9999999L, 9999999L, classID, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06);
            }
            else
            {
                FSLogger.InfoC(Const.LOG_TAG + "Add:%s1, version:%d1 Success", (long)version, 9999999L, 9999999L, 9999999L, 9999999L, classID, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06);
            }
        }

    }
}
