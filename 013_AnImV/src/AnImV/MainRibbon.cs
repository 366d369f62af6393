/*
 * Holds the designer ribbon's empty load handler; the ribbon's tabs are built by RibbonResolver
 * during InitializeComponent.
 */
using IxtaVan.Core;
using IxtaVan.Desktop;
using IxtaVan.Core.Interfaces;
using IxtaVan.VSTO.Commands;
using AnImV.Controls;
using Microsoft.Office.Tools.Ribbon;
using System.Windows;

namespace AnImV
{
    public partial class MainRibbon : RibbonBase
    {
        private void MainRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            
        }
    }
}
