/*
 * Lets a control draw itself through a canvas that it owns. The constructor creates the canvas and
 * links it back to the control. WMPaint lends that canvas the device context carried by the paint
 * message, runs the Paint hook, then takes the context away again. Dispose releases mouse capture
 * if this control holds it and frees the canvas. The nested GraphicControlClass keeps one shared
 * instance that records the parent class and creates TGraphicControl objects on request.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Elrevia.Delphi.Classes;
using Elrevia.Delphi.System;


namespace Elrevia.Vcl
{
	/*!
	 * <summary>
	 * Provides the ability to build graphical controls
	 * </summary>
	 */
    /*!
     * <supported_versions>1.0</supported_versions>
     */
	[Elrevia.Delphi.TUnitName("Elrevia.Vcl.Controls")]
    public class TGraphicControl : TControl
    {
        /// <summary>
        /// Created in the constructor and freed in Dispose; Canvas reaches it through GetCanvas.
        /// </summary>
        internal TCanvas FCanvas;

        internal TCanvas GetCanvas()
        {
            TCanvas result = this.FCanvas;
            return result;
        }

        //------------------------------------------------------------------------

        [Elrevia.Delphi.MessageMethod( 0xf )]
        public virtual void WMPaint( ref TWMPaint Message )
        {
            // A zero DC means the message brings no device context, so nothing is painted.
            if (Message.DC != 0)
            {
                // The lock is held for the whole time the handle is set and Paint runs; the outer
                // finally releases it even if Paint throws.
                this.Canvas.Lock();
                try
                {
                    this.Canvas.Handle = Message.DC;
                    try
                    {
                        // The base Paint is empty, so drawing happens only in overrides.
                        this.Paint();
                    }
                    finally
                    {
                        // Resetting to 0 stops the canvas from keeping a device context it was
                        // only lent for this message.
                        this.Canvas.Handle = 0;
                    }
                }
                finally
                {
                    this.Canvas.Unlock();
                }
            }
        }

        //------------------------------------------------------------------------

        /*!
         * <summary>
         * Paints the graphical control
         * </summary>
         */
        /// <summary>
        /// Paints this TGraphicControl
        /// </summary>
        protected internal virtual void Paint()
        {
        }

        /*!
         * <summary>
         * Provides access to the control's canvas
         * </summary>
         */
        /// <summary>
        /// Provides access to the control's canvas
        /// </summary>
        protected internal TCanvas Canvas
        {
            get
            {
                TCanvas result = this.GetCanvas();
                return result;
            }
        }

        //------------------------------------------------------------------------

        public TGraphicControl( System.ComponentModel.Component AOwner ) : base( AOwner )
        {
            // Linking the canvas back to this control lets it know which control it draws for.
            this.FCanvas = new TControlCanvas();
            (this.FCanvas as TControlCanvas).Control = this;
        }

        //------------------------------------------------------------------------

        public override void Dispose()
        {
            // The Disposed_ check turns repeat calls into no-ops.
            if (!this.Disposed_)
            {
                // Clearing capture keeps the shared capture setting from pointing at a disposed
                // control.
                if (object.Equals( Elrevia.Vcl.Units.Controls.CaptureControl, this ))
                {
                    Elrevia.Vcl.Units.Controls.SetCaptureControl( null );
                }
                this.FCanvas.Free();
                base.Dispose();
                this.Disposed_ = true;
            }
        }

        //------------------------------------------------------------------------

        static TGraphicControl()
        {
            // Runs the Controls unit's static constructor before this type is first used.
            RuntimeHelpers.RunClassConstructor( typeof(Elrevia.Vcl.Units.Controls).TypeHandle );
        }

        #region TGraphicControl.GraphicControlClass

        /// <summary>
        /// One shared Instance describes TGraphicControl and links to
        /// TControl.ControlClass.Instance as its parent.
        /// </summary>
        [ComVisible(false)]
        [CLSCompliant( false )]
        public class GraphicControlClass : TControl.ControlClass
        {
            static public TGraphicControl.GraphicControlClass Instance;

            static GraphicControlClass()
            {
                Instance = new TGraphicControl.GraphicControlClass();
                // Also forces TGraphicControl's static setup, and through it the Controls unit's.
                RuntimeHelpers.RunClassConstructor( typeof(TGraphicControl).TypeHandle );
            }

            public GraphicControlClass() : base()
            {
                this.FInstanceTypeHandle = typeof(TGraphicControl).TypeHandle;
                FClassParent =  Elrevia.Vcl.TControl.ControlClass.Instance;
            }


            public override object CreateInstance( System.ComponentModel.Component AOwner )
            {
                return new TGraphicControl( AOwner );
            }
        }

        #endregion
    }
}
