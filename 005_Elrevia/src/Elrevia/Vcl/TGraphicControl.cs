/*
 * Gives a control a canvas of its own and paints only when a paint message carries a device
 * context. WMPaint locks the canvas, points it at the message's DC, runs the overridable Paint,
 * then clears the handle and unlocks. Dispose clears mouse capture held by this control and frees
 * the canvas before base disposal. A nested class creates instances for a given owner.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Elrevia.Delphi;
using Elrevia.Delphi.System;
using Elrevia.Delphi.Classes;
using Elrevia.Delphi.Design;

namespace Elrevia.Vcl {
	//
	// =============================================================================
	//   Unit Controls
	// =============================================================================
	//

	[TUnitName("Elrevia.Vcl.Controls")]
	public class TGraphicControl: Elrevia.Vcl.TControl{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public class uz: Elrevia.Vcl.TControl.ny{
			static public Elrevia.Vcl.TGraphicControl.uz bla = new Elrevia.Vcl.TGraphicControl.uz();
			public uz(): base(){
				// Records TGraphicControl as the type this class instantiates.
				FInstanceTypeHandle = typeof(Elrevia.Vcl.TGraphicControl).TypeHandle;
				FClassParent = Elrevia.Vcl.TControl.ny.beg;
			}
			static uz(){
				// Forces TGraphicControl's static constructor, which in turn initializes the
				// Controls unit.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.TGraphicControl).TypeHandle);
			}
			public override object CreateInstance(System.ComponentModel.Component AOwner){
				object result = default(object);
				result = new Elrevia.Vcl.TGraphicControl(AOwner);
				return result;
			}
		}
		internal Elrevia.Vcl.TCanvas FCanvas;
		internal Elrevia.Vcl.TCanvas GetCanvas(){
			Elrevia.Vcl.TCanvas result;
			result = this.FCanvas;
			return result;
		}
		[Elrevia.Delphi.MessageMethod(15)]
		public virtual void WMPaint(ref Elrevia.Vcl.TWMPaint Message){
			// A zero DC means no device context was supplied, so nothing is painted.
			if(Message.DC != 0){
				// The lock is held across the handle assignment and Paint and released even if
				// either throws.
				Canvas.Lock();
				try{
					Canvas.Handle = Message.DC;
					try{
						Paint();
					}
					finally{
						// Runs even when Paint throws, so the canvas never keeps the message's DC
						// after this call.
						Canvas.Handle = 0;
					}
				}
				finally{
					Canvas.Unlock();
				}
			}
		}
		/// <summary>
		/// Empty by default; subclasses draw here through Canvas.
		/// </summary>
		protected internal virtual void Paint(){
		}
		protected internal Elrevia.Vcl.TCanvas Canvas{
			get{
				Elrevia.Vcl.TCanvas result;
				result = GetCanvas();
				return result;
			}
		}
		public TGraphicControl(System.ComponentModel.Component AOwner): base(AOwner){
			FCanvas = (Elrevia.Vcl.TCanvas)(new Elrevia.Vcl.TControlCanvas());
			((Elrevia.Vcl.TControlCanvas)FCanvas).Control = this;
		}
		public override void Dispose(){
			// The Disposed_ flag makes repeated calls do nothing.
			if(!Disposed_){
				// Clears the global capture control so it no longer refers to this disposed
				// control.
				if(object.Equals(Elrevia.Vcl.Units.Controls.CaptureControl, this)){
					Elrevia.Vcl.Units.Controls.SetCaptureControl(null);
				}
				FCanvas.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}
		static TGraphicControl(){
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Controls).TypeHandle);
		}
	}
}
