/*
 * About box that shows the assembly's title, version and description and plays a media file in a
 * panel through the DirectShow filter graph. On the first Load the bytes from
 * Genel.TellaRel.DosyaAl are written to a file named tmp in the working folder unless it already
 * exists, and the graph renders that file, with its video window set as a child of pnlVideo.
 * Activated starts playback, and FormClosed calls CleanUp to stop the graph and release the
 * interfaces. After the first Load the form snaps back to its starting bounds whenever it moves,
 * and Paint fills the background with a vertical gradient.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using QuartzTypeLib;


namespace SeldeRio
{
    
    internal partial class frmHakkinda : Form
    {

        /// <summary>
        /// The filter graph; the fields below are the same COM object seen through its other
        /// interfaces, each obtained by a cast in Load.
        /// </summary>
        FilgraphManager m_objFilterGraph;
        IBasicAudio m_objBasicAudio; 
        IVideoWindow m_objVideoWindow; 
        IMediaEvent m_objMediaEvent; 
        IMediaEventEx m_objMediaEventEx; 
        IMediaPosition m_objMediaPosition;
        IMediaControl m_objMediaControl;
        enum MediaStatus { None, Stopped, Paused, Running };
        /// <summary>
        /// The Win32 value where application-defined window messages start; graph events are sent
        /// to the form as the message one above it.
        /// </summary>
        const int WM_APP = 0x8000;
        const int WM_GRAPHNOTIFY = WM_APP + 1;
        const int EC_COMPLETE = 0x01;

        /// <summary>
        /// Win32 window styles applied to the video window so it draws as a child inside the panel
        /// and does not paint over its own child windows.
        /// </summary>
        const int WS_CHILD = 0x40000000;
        const int WS_CLIPCHILDREN = 0x02000000;

        /// <summary>
        /// Set on the first Load; it stops the graph from being built a second time and turns on
        /// the position lock in the Move handler.
        /// </summary>
        bool bIlk = false;

        /// <summary>
        /// The form's bounds saved at Load, restored whenever the form moves.
        /// </summary>
        private System.Drawing.Rectangle rctInitial;
        
        public frmHakkinda()
        {
            InitializeComponent();
            // The labels are filled right after InitializeComponent has created them; the title
            // label shows title and version with a space between, such as the title followed by
            // 1.0.0.0.
            textBoxDescription.Text = AssemblyDescription;
            lblUrunAdi.Text = string.Format("{0} {1}",AssemblyTitle,AssemblyVersion);

        }

        #region Assembly Attribute Accessors

        public string AssemblyTitle
        {
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (attributes.Length > 0)
                {
                    // Select the first one
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }
                // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion
        {
            // Version.ToString gives all four parts of the assembly version, such as 1.2.0.0.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string AssemblyDescription
        {
            get
            {
                // Get all Description attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Description attribute, return its value
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                // Get all Product attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Product attribute, return its value
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                // Get all Copyright attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                // If there aren't any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Copyright attribute, return its value
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                // Get all Company attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                // If there aren't any Company attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Company attribute, return its value
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion

        private void okButton_Click(object sender, EventArgs e)
        {
            // The same button is also the form's Accept and Cancel button, so Enter and Esc close
            // the form as well.
            Close();
        }

        /// <summary>
        /// Stops the graph, turns off its event messages and detaches the video window from the
        /// panel before dropping every reference; the steps that use the interfaces must come
        /// before the fields are set to null. Each step checks for null, so it works on a graph
        /// that was never fully built.
        /// </summary>
        void CleanUp() 
        { 
            if (null != m_objMediaControl)
                m_objMediaControl.Stop(); 
            if (null != m_objMediaEventEx)
                m_objMediaEventEx.SetNotifyWindow(0, 0, 0); 
            if (null != m_objVideoWindow)
            { 
                // Hiding the window and clearing its owner take the video off the panel before the
                // graph is released.
                m_objVideoWindow.Visible = 0; 
                m_objVideoWindow.Owner = 0; 
            } 
            if (null != m_objMediaControl)
                m_objMediaControl = null; 
            if (null != m_objMediaPosition)
                m_objMediaPosition = null; 
            if (null != m_objMediaEventEx)
                m_objMediaEventEx = null; 
            if (null != m_objMediaEvent)
                m_objMediaEvent = null; 
            if (null != m_objVideoWindow)
                m_objVideoWindow = null; 
            if (null != m_objBasicAudio)
                m_objBasicAudio = null; 
            if (null != m_objFilterGraph)
                m_objFilterGraph = null; 
        }
        private void frmHakkinda_Load(object sender, EventArgs e)
        {
            try
            {
                // Saved before the first-load check, so the Move handler restores the bounds the
                // form had at this point.
                rctInitial = Bounds;
                if (bIlk)
                    return;
                bIlk = true;

                pnlVideo.Visible = true;

                byte []b = Genel.TellaRel.DosyaAl("tem");
                // An existing tmp file is used as it is and is not written again, so the graph
                // plays whatever that file holds.
                if(!File.Exists("tmp"))
                {
                    FileStream f = File.Create("tmp");
                    f.Write(b, 0, b.Length);
                    f.Flush();
                    f.Dispose();
                }
                // Releases any earlier graph before a new one is built.
                CleanUp();
                m_objFilterGraph = new FilgraphManagerClass(); 
                // RenderFile builds the playback chain for the file and throws when the file
                // cannot be played; the outer catch then leaves the form open without playback.
                m_objFilterGraph.RenderFile("tmp"); 
                m_objBasicAudio = m_objFilterGraph as IBasicAudio;
                // A file with no video gives no IVideoWindow, so the cast yields null and setting
                // Owner throws; the field is then set to null so CleanUp skips it, and the sound
                // still plays.
                try 
                {
                    m_objVideoWindow = m_objFilterGraph as IVideoWindow;
                    m_objVideoWindow.Owner = (int) pnlVideo.Handle;
                    m_objVideoWindow.WindowStyle = WS_CHILD | WS_CLIPCHILDREN;
                    // Fills the panel's whole client area with the video.
                    m_objVideoWindow.SetWindowPosition(pnlVideo.ClientRectangle.Left, 
                        pnlVideo.ClientRectangle.Top, pnlVideo.ClientRectangle.Width, 
                        pnlVideo.ClientRectangle.Height);
                }
                catch (Exception) 
                {
                    m_objVideoWindow = null;
                }
                m_objMediaEvent = m_objFilterGraph as IMediaEvent; 
                m_objMediaEventEx = m_objFilterGraph as IMediaEventEx; 

                // Graph events go to this form's window as WM_GRAPHNOTIFY; CleanUp sets this back
                // to zero on close.
                m_objMediaEventEx.SetNotifyWindow((int)Handle, WM_GRAPHNOTIFY, 0); 
                m_objMediaPosition = m_objFilterGraph as IMediaPosition; 

                // A direct cast, so a graph that lacks this interface throws here instead of
                // leaving the field null.
                m_objMediaControl = (IMediaControl)m_objFilterGraph;
            }
            catch
            {}
            
        }

        private void frmHakkinda_Activated(object sender, EventArgs e)
        {
            try
            {
                // Runs again each time the form is activated. If Load failed before this field was
                // set, the call throws and the error is swallowed, so the form shows without
                // playback.
                m_objMediaControl.Run();
            }
            catch{}
        }

        private void frmHakkinda_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops playback and releases the graph; the tmp file is left on disk for the next
            // time the form opens.
            CleanUp();
        }

        private void frmHakkinda_Move(object sender, EventArgs e)
        {
            if(bIlk)
            {
                // Once Load has run, any move is undone by putting back the saved bounds, so the
                // form stays where it first opened.
                Bounds = rctInitial;
            }
        }

        private void frmHakkinda_Paint(object sender, PaintEventArgs e)
        {
            // Runs from the top in the ButtonFace colour down to light blue at the form's full
            // height.
            System.Drawing.Drawing2D.LinearGradientBrush b = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Point(0, 0),
                new System.Drawing.Point(0, Height),
                System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ButtonFace),
                System.Drawing.Color.LightBlue);

            e.Graphics.FillRectangle(b, new System.Drawing.Rectangle(0, 0, Width, Height));
            // The brush is disposed after each paint, since a new one is made on every Paint.
            b.Dispose();

        }
    }
}
