/*
 * Wraps a WPF Page or UserControl in a Windows Forms control through a docked ElementHost, so it
 * can be shown in a VSTO custom task pane. On every resize it saves a width keyed by the wrapped
 * element's runtime type. That width is the task pane's width once CustomTaskPane has been set,
 * and the control's own width before that. On disposal it tells the element that the pane is
 * closing.
 */
using IxtaVan.Core;
using IxtaVan.Core.Interfaces;
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Controls;

namespace AnImV.Controls
{
    /// <summary>
    /// 这是一个WinForm UserControl类的派生类，用于封装WPF的 Page 或 UserControl 控件。<br/>
    /// <br/>
    /// AnIm框架的默认Container暂时使用WinForm的容器UserControl。<br/>
    /// 这个类的主要目的就是把WPF控件封装成WinForm控件。<br/>
    /// </summary>

    public class WPFContainer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Holds the element that was passed in, not the Frame around it, so the saved width is
        /// keyed by the page's own type. It is kept even when the element is neither a Page nor a
        /// UserControl, in which case the host is added with no child.
        /// </summary>
        internal FrameworkElement _element;

        //在OnSizeChanged被调用时从CustomTaskPane保存Width值。
        internal Microsoft.Office.Tools.CustomTaskPane CustomTaskPane { get; set; }

        /// <summary>
        /// WPFContainer初始化函数，传入一个FrameworkElement(Page或UserControl)，封装成为可以被VSTO调用的WinForm控件<br/>
        /// </summary>
        /// <param name="frameworkElement"></param>
        public WPFContainer(FrameworkElement frameworkElement)
        {
            ElementHost elementHost = new ElementHost();
            // A WPF Page can only be parented by a Window or a Frame, so it is put inside a
            // stretching Frame instead of being hosted directly.
            if (frameworkElement is Page)
            {
                System.Windows.Controls.Frame frame = new System.Windows.Controls.Frame()
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                frame.Content = frameworkElement as System.Windows.Controls.Page;
                elementHost.Child = frame;
            }
            else if (frameworkElement is UserControl)
            {
                elementHost.Child = frameworkElement as UserControl;
            }
            elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            Controls.Add(elementHost);
            _element = frameworkElement;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (_element == null)
            {
                Logger.Info("WPFContainer.OnSizeChanged: 无法找到_element实例");
                return;
            }

            if (CustomTaskPane != null)
                VSTOPageCreator.SaveWidth(_element.GetType(), CustomTaskPane.Width);
            else
                VSTOPageCreator.SaveWidth(_element.GetType(), Width);

            base.OnSizeChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            // The element is notified before the base disposal tears down the host, so OnClose
            // still runs against a live control tree.
            if (_element is IOnClosed onClosed)
                onClosed.OnClose();

            CustomTaskPane = null;
            base.Dispose(disposing);
        }
    }
}
