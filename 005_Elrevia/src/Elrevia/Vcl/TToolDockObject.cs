/*
 * Handles drag-and-dock for tool windows. A docked control uses the base drag image, while a
 * floating control has its parent form moved to follow DockRect instead of drawing an outline. The
 * constructor floats a docked control at the cursor before the drag starts. The nested
 * class-reference type builds instances through CreateInstance, and static constructors make sure
 * the unit type's initializers run first.
 */
using System;
using Elrevia.Delphi.System;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi.Classes;
using Elrevia.Delphi.Consts;

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.ToolWin")]
    public class TToolDockObject : TDragDockObject
    {
        /// <summary>
        /// Empty override, so DockRect is used as computed.
        /// </summary>
        protected internal override void AdjustDockRect(TRect ARect)
        {
        }

        protected internal override void DrawDragDockImage()
        {
            TCustomForm LForm;
            TPoint LOffset;
            if (!Control.Floating)
            {
                base.DrawDragDockImage();
            }
            else
            {
                LForm = Forms.GetParentForm(Control, true);
                if (LForm != null)
                {
                    LOffset = TPoint.Create(Control.Left, Control.Top);
                    // If the control is not the form itself, its Left/Top are mapped to screen
                    // coordinates; window handle 0 stands for the desktop.
                    if (!object.Equals(Control, LForm))
                    {
                        TPoint[] LPoints = new TPoint[] { LOffset };
                        Windows.MapWindowPoints(LForm.Handle, 0, LPoints, 1);
                        LOffset = LPoints[0];
                    }

                    // Moves the form so the control lands on DockRect, keeping the form's extra
                    // size. Example: DockRect.Left 100, form Left 20, offset X 30 gives 90; dock
                    // width 200, form width 160 and control width 150 give 210.
                    LForm.BoundsRect = TRect.Bounds(
                        (DockRect.Left + LForm.Left - LOffset.X),
                      (DockRect.Top + LForm.Top - LOffset.Y), (((DockRect.Right - DockRect.Left) + LForm.Width) - Control.Width),
                      (((DockRect.Bottom - DockRect.Top) + LForm.Height) - Control.Height));


                }
            }
        }

        /// <summary>
        /// Floating drags move the form itself, so nothing is erased.
        /// </summary>
        protected internal override void EraseDragDockImage()
        {
            if (!Control.Floating)
            {
                base.EraseDragDockImage();
            }
        }

        public TToolDockObject(TControl AControl)
            : base(AControl)
        {
            TPoint P;
            if (!AControl.Floating)
            {
                // The top-left corner goes 10 pixels up and left of the cursor, so cursor
                // (400,300) gives (390,290).
                Windows.GetCursorPos(out P);
                AControl.ManualFloat(TRect.Bounds((P.X - 10), (P.Y - 10),
                  AControl.UndockWidth, AControl.UndockHeight));
            }
        }

        static TToolDockObject()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ToolWin).TypeHandle);
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class ToolDockObjectClass : TDragDockObject.DragDockObjectClass
        {

            public static new ToolDockObjectClass Instance;
            public ToolDockObjectClass()
            {
                FInstanceTypeHandle = typeof(TToolDockObject).TypeHandle;
                FClassParent = TDragDockObject.DragDockObjectClass.Instance;

            }

            static ToolDockObjectClass()
            {
                // Instance is set before TToolDockObject's static constructor runs.
                Instance = new ToolDockObjectClass();
                RuntimeHelpers.RunClassConstructor(typeof(TToolDockObject).TypeHandle);
            }

            public override object CreateInstance(TControl AControl)
            {
                object Result;

                Result = new TToolDockObject(AControl);
                return Result;
            }

        }

    }
}
