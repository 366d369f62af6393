#pragma warning disable 1591

namespace IxtaVan.Desktop.UserControls.Anyi {
    
    
    /// <summary>
    /// AnyiButtonDataTemplates
    /// </summary>
    public partial class AnyiButtonDataTemplates : System.Windows.ResourceDictionary, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/IxtaVan.Desktop;component/usercontrols/anyi/anyibuttondatatemplates.xaml" +
                    "", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\UserControls\Anyi\AnyiButtonDataTemplates.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            System.Delegate _event = System.Delegate.CreateDelegate(typeof(System.Windows.RoutedEventHandler), this, "Border_Loaded");
            ((System.Windows.Controls.Grid)(target)).Loaded += ((System.Windows.RoutedEventHandler)(_event));
            break;
            case 2:
            _event = System.Delegate.CreateDelegate(typeof(System.Windows.RoutedEventHandler), this, "Border_Loaded");
            ((System.Windows.Controls.Grid)(target)).Loaded += ((System.Windows.RoutedEventHandler)(_event));
            break;
            case 3:
            _event = System.Delegate.CreateDelegate(typeof(System.Windows.RoutedEventHandler), this, "Border_Loaded");
            ((System.Windows.Controls.Grid)(target)).Loaded += ((System.Windows.RoutedEventHandler)(_event));
            break;
            case 4:
            _event = System.Delegate.CreateDelegate(typeof(System.Windows.RoutedEventHandler), this, "Border_Loaded");
            ((System.Windows.Controls.Grid)(target)).Loaded += ((System.Windows.RoutedEventHandler)(_event));
            break;
            case 5:
            _event = System.Delegate.CreateDelegate(typeof(System.Windows.RoutedEventHandler), this, "Border_Loaded");
            ((System.Windows.Controls.Grid)(target)).Loaded += ((System.Windows.RoutedEventHandler)(_event));
            break;
            case 6:
            _event = System.Delegate.CreateDelegate(typeof(System.Windows.RoutedEventHandler), this, "Border_Loaded");
            ((System.Windows.Controls.Grid)(target)).Loaded += ((System.Windows.RoutedEventHandler)(_event));
            break;
            }
        }
    }
}

#pragma warning restore 1591
