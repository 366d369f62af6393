/*
 * A manual test bench for mapping a screen to the document canvas. Start builds a UniScreen, a
 * DocumentCanvas and, once, a 100×100 rectangle on the current slide, and starts the 100 ms timer.
 * Set Window then places a blue-bordered target window and the mask window from a
 * SessionMaskConnector for the screen index typed in. It also marks the rectangle's corner and
 * shows the screen's raw values, which Set Window Manual can edit and reapply. Each tick shows the
 * cursor position and its TranslateToCanvasA result, and Test Calc translates one fixed point.
 */
using System;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using TorriTro.OneScreen;
using static TorriTro.OneScreen.Win32;
using Microsoft.Office.Core;
using IxtaVan.Core;
using IxtaVan.Desktop.OneScreen;

namespace IxtaVan.Desktop.Windows.OneScreen;

/// <summary>
/// TestMaskRenderWindow.xaml 的交互逻辑
/// </summary>
public partial class TestMaskRenderWindow : Window
{
    private Lazy<MaskCanvasWindow> MaskCanvasWindow;
    private Lazy<TargetWindow> TargetWindow;
    private Microsoft.Office.Interop.PowerPoint.Shape? Shape;
    private UniScreen? UniScreen;
    private DocumentCanvas? DocumentCanvas;
    /// <summary>
    /// The timer is only started by the first Start click, so ticks before that never run.
    /// </summary>
    private System.Timers.Timer Timer;

    public TestMaskRenderWindow()
    {
        this.MaskCanvasWindow = new Lazy<MaskCanvasWindow>(() =>
        {
            var v = new MaskCanvasWindow();
            v.Show();
            return v;
        });
        this.TargetWindow = new Lazy<TargetWindow>(CreateTargetWindow);
        this.Timer = new System.Timers.Timer();
        this.Timer.Interval = 100;
        this.Timer.Elapsed += Timer_Elapsed;
        InitializeComponent();
    }

    private TargetWindow CreateTargetWindow()
    {
        var v = new TargetWindow();
        v.BorderBrush = Brushes.Blue;
        v.Show();
        v.Closed += (_, _) => this.TargetWindow = new Lazy<TargetWindow>(CreateTargetWindow);
        return v;
    }

    /// <summary>
    /// Only the mask window is closed here.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
        this.MaskCanvasWindow.Value.Close();
        this.Timer.Stop();
        this.Timer.Dispose();
        base.OnClosed(e);
    }

    private void PART_StartButton_Click(object sender, RoutedEventArgs e)
    {
        if (this.UniScreen == null)
        {
            // UniScreen is created once; later Start clicks only rebuild the DocumentCanvas.
            this.UniScreen = UniScreenExtension.CreateUniScreen();
            this.Timer.Start();
            // This indexes the second entry, so Screens must hold at least two entries, or the
            // click throws.
            this.UniScreen.Screens[1].RawDPI = 1f;
        }
        this.DocumentCanvas= UniScreenExtension.CreateDocumentCanvas();
        // The rectangle is added to the first slide of the macro's slide range only when no shape
        // is held yet, so repeated clicks do not stack rectangles.
        if (this.Shape == null)
        {
            Visitor.RunMacroForSlide(MyMacroArgs =>
            {
                var PPTSlide = MyMacroArgs.SlideRange.First();
                
                var PPTShapes = PPTSlide.Shapes;
                this.Shape = PPTShapes.AddShape(MsoAutoShapeType.msoShapeRectangle, 300, 300, 100, 100);
            });
        }
        
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(this.UniScreen.ToString());
        sb.AppendLine(this.DocumentCanvas.ToString());
        
        this.PART_TextBox.Text = sb.ToString();
    }
    
    /// <summary>
    /// Every parse and index step can throw; the catch ends the handler silently, leaving only the
    /// updates made before the failure.
    /// </summary>
    private void SetWindow_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var index = int.Parse(this.PART_IndexTB.Text);
            var screen = this.UniScreen.Screens[index];
            
            var connector = new SessionMaskConnector(documentCanvas: this.DocumentCanvas
                                                   , screenIndex: screen);
			connector.OffsetX = float.Parse(this.PART_OffXTB.Text);
			connector.OffsetY = float.Parse(this.PART_OffYTB.Text);

            // The target window takes the connector's A bounds, while the canvas inside the mask
            // takes the R position with the A size.
            this.TargetWindow.Value.Left = connector.ALeft;
            this.TargetWindow.Value.Top = connector.ATop;
            this.TargetWindow.Value.Height = connector.AHeight;
            this.TargetWindow.Value.Width = connector.AWidth;
            
            
            this.MaskCanvasWindow.Value.Left = screen.DPILeft;
            this.MaskCanvasWindow.Value.Top = screen.DPITop;
            this.MaskCanvasWindow.Value.Height = screen.DPIHeight;
            this.MaskCanvasWindow.Value.Width = screen.DPIWidth;
            
			if (this.Shape != null)
			{
                // The shape's bottom-right corner is truncated to int, then passed to
                // TranslateToPhysicR. For example, the rectangle added at 300,300 with size 100
                // gives (400, 400).
                var rp = connector.TranslateToPhysicR((POINTF)new POINT
                {
                    X = (int)(this.Shape.Left + this.Shape.Width),
                    Y = (int)(this.Shape.Top + this.Shape.Height)
                });
			    
                this.MaskCanvasWindow.Value.CursorLeft = rp.X;
                this.MaskCanvasWindow.Value.CursorTop = rp.Y;
            }
            
            this.MaskCanvasWindow.Value.CanvasLeft = connector.RLeft;
            this.MaskCanvasWindow.Value.CanvasTop = connector.RTop;
            this.MaskCanvasWindow.Value.CanvasHeight = connector.AHeight;
            this.MaskCanvasWindow.Value.CanvasWidth = connector.AWidth;

            // The screen's raw values are echoed back so they can be edited and reapplied with Set
            // Window Manual.
            this.PART_LeftTB.Text = screen.RawLeft.ToString();
            this.PART_TopTB.Text = screen.RawTop.ToString();
            this.PART_heightTB.Text = screen.RawHeight.ToString();
            this.PART_WidthTB.Text = screen.RawWidth.ToString();
            this.PART_DPITB.Text = screen.RawDPI.ToString();
        }
        catch (Exception ex)
        {
        }
    }
    
    /// <summary>
    /// Overwrites the raw bounds and DPI of the indexed screen in place, then reruns
    /// SetWindow_Click, so the new values drive the same placement.
    /// </summary>
    private void SetWindowManual_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var index = int.Parse(this.PART_IndexTB.Text);
            var screen = this.UniScreen.Screens[index];
            screen.RawLeft = int.Parse(this.PART_LeftTB.Text);
            screen.RawTop = int.Parse(this.PART_TopTB.Text);
            screen.RawHeight = int.Parse(this.PART_heightTB.Text);
            screen.RawWidth = int.Parse(this.PART_WidthTB.Text);
            screen.RawDPI = float.Parse(this.PART_DPITB.Text);
            SetWindow_Click(sender, e);
        }
        catch (Exception ex)
        {
        }
    }
    
    /// <summary>
    /// Runs every 100 ms. The whole body runs on the UI thread, because it reads and writes text
    /// boxes.
    /// </summary>
    private void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        if (this.UniScreen == null) return;
        Application.Current.Dispatcher.Invoke(() =>
        {
            StringBuilder sb;

            try
            {

                sb = new StringBuilder();

                // GetCursorPos fills p with the cursor's current screen position, shown as
                // "actual".
                POINT p = default;
                Win32.GetCursorPos(ref p);
                sb.AppendLine($"actual: {p.X}, {p.Y}");
                
                // The index and offsets are reread each tick, so text edits show on the next tick;
                // invalid text throws and keeps the previous readout.
                var index = int.Parse(this.PART_IndexTB.Text);
                var screen = this.UniScreen.Screens[index];

                var connector = new SessionMaskConnector(documentCanvas: this.DocumentCanvas
                                                       , screenIndex: screen);
				connector.OffsetX = float.Parse(this.PART_OffXTB.Text);
				connector.OffsetY = float.Parse(this.PART_OffYTB.Text);
				
                // The same cursor point is converted to canvas coordinates, shown as "canvas".
                var ra = connector.TranslateToCanvasA((POINTF)p);
                sb.AppendLine($"canvas: {ra.X}, {ra.Y}");
                
				
                this.PART_MouseInfoTextBox.Text = sb.ToString();
            }
            catch (Exception ex)
            {
            }
        });
    }

    private void TestCalcButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (this.UniScreen == null) return;

            // Screen index 1 with zero offsets is fixed here, unlike the other handlers, which
            // read the text boxes.
            var index = 1;
            var screen = this.UniScreen.Screens[index];
        
            var connector = new SessionMaskConnector(documentCanvas: this.DocumentCanvas
                                                   , screenIndex: screen);
            connector.OffsetX = 0;
            connector.OffsetY = 0;

            // RawDPI is set on the screen after the connector was built from it.
            screen.RawDPI = 1f;
            
            var p = new POINT
            {
                X = -1902, 
                Y = -286
            };
            
            var ra = connector.TranslateToCanvasA((POINTF)p);
            this.PART_TestCalcTextBox.Text = $"{ra.X}, {ra.Y}";

        }
        catch (Exception ex)
        {
            
        }
    }
}
