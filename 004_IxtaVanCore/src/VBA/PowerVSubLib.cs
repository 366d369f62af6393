/*
 * Holds VBA source text for Sub procedures meant to be added to a presentation's project and bound
 * to shapes. One clicks the mouse when the pointer passes over a trigger shape. The other toggles
 * dragging: a first call on a shape starts a 10 ms timer whose callback keeps that shape centred
 * under the cursor. A second call on the same shape stops it.
 */
using System;

namespace IxtaVan.Core.VBA
{
    /// <summary>
    /// 用于实例化Shape的子过程库
    /// </summary>
    public static class PowerVSubLib
    {
        #region 移动到其他位置后触发子过程
        /// <summary>
        /// Takes the shape that raised the action and simulates a mouse click through
        /// pvCursor.ClickMouse.
        /// </summary>
        public static string PVAUTO_OverTrigger =
@"
' 在鼠标移动过触发器后触发鼠标点击的事件
Public Sub PVAUTO_OverTrigger(self As Shape)
    pvCursor.ClickMouse
End Sub
";

        #endregion

        #region 拖拽形状的子过程
        /// <summary>
        /// The callback stops the timer once the left button reads as down. A shape inside a group
        /// moves its parent group. The position converts screen pixels to slide points: with a
        /// 1920-pixel screen, a 960-point slide, zero offset and the cursor at x 1000, a shape 100
        /// points wide gets Left 1000 / 2 - 50 = 450.
        /// </summary>
        public static string PVAUTO_DragMove =
@"
Public Sub PVAUTO_DragMove(self As Shape)
    API.PowerV_Initialize
    Dim isSameClick As Boolean
    If pv.CurrentObject Is Nothing Then
        isSameClick = False
    Else
        isSameClick = pv.CurrentObject.id = self.id
    End If
    If isSameClick Then
        pv.GetObject Nothing
        API.PowerV_Abort
    Else
        pv.GetObject self
        KillTimer 0, TimerAutoInSlide
        TimerAutoInSlide = SetTimer(0, 0, 10, AddressOf PVAUTO_DragMoveCallback)
    End If

        
End Sub

Public Function PVAUTO_DragMoveCallback() As LongPtr
    
    ' 如果当前鼠标状态为按下
    Dim keyState As Long: keyState = API.GetAsyncKeyState(VK_LBUTTON)
    If (keyState = VKRESULT_BUTTON_DOWN) Then
        KillTimer 0, TimerAutoInSlide
        PVAUTO_DragMoveCallback = 0
        Exit Function
    End If
    If pv.CurrentObject Is Nothing Then
    Else
        
        Dim shp As Shape: Set shp = pv.CurrentObject
        If shp.Child = msoTrue Then
            Set shp = shp.ParentGroup
        End If
        shp.Left = (pvCursor.CurrentCursorPos.x - PrimaryScreenOffsetX) / (PrimaryScreenWidth / API.PresentationSizeWidth) - shp.Width / 2
        shp.Top = (pvCursor.CurrentCursorPos.y - PrimaryScreenOffsetY) / ((PrimaryScreenHeight / API.PresentationSizeHeight)) - shp.Height / 2
    
    End If
    PVAUTO_DragMoveCallback = 0
End Function

";
        #endregion
    }
}
