// Stand-in, not DirectShow: the QuartzTypeLib types and members that the about box (frmHakkinda)
// calls, for a machine with no DirectShow. It renders and plays nothing.
namespace QuartzTypeLib
{
    internal interface FilgraphManager
    {
        void RenderFile(string strFilename);
    }

    internal interface IBasicAudio { }

    internal interface IVideoWindow
    {
        int Owner { get; set; }
        int WindowStyle { get; set; }
        int Visible { get; set; }
        void SetWindowPosition(int Left, int Top, int Width, int Height);
    }

    internal interface IMediaEvent { }

    internal interface IMediaEventEx : IMediaEvent
    {
        void SetNotifyWindow(int hwnd, int lMsg, int lInstanceData);
    }

    internal interface IMediaPosition { }

    internal interface IMediaControl
    {
        void Run();
        void Stop();
    }

    internal class FilgraphManagerClass : FilgraphManager, IBasicAudio, IVideoWindow, IMediaEventEx, IMediaPosition, IMediaControl
    {
        /// <summary>
        /// These properties only keep the value they are given, unlike DirectShow, where setting
        /// Owner and Visible places and shows the video window.
        /// </summary>
        public int Owner { get; set; }
        public int WindowStyle { get; set; }
        public int Visible { get; set; }
        public void RenderFile(string strFilename) { }
        public void SetWindowPosition(int Left, int Top, int Width, int Height) { }
        public void SetNotifyWindow(int hwnd, int lMsg, int lInstanceData) { }
        public void Run() { }
        public void Stop() { }
    }
}
