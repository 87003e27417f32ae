using System;
using System.IO;
using CAD;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace Tests.Cad
{
    /// <summary>A drawing canvas as the programs hold it: on a form, sized, with the form's
    /// window made so that painting and mouse messages reach it.</summary>
    sealed class CadHost : IDisposable
    {
        public readonly TForm Form;
        public readonly DrawingCanvas Cad;

        public CadHost()
        {
            Form = new TForm(null, 0);
            Form.SetBounds(0, 0, 440, 360);
            Cad = new DrawingCanvas(Form);
            Cad.Parent = Form;
            Cad.SetBounds(0, 0, 400, 300);             // whole millimetres make it 401 x 299
            Cad.ShapeTool = TDrawTool.SpSelecting;   // as the form's view sets it
            Form.HandleNeeded();
        }

        public static TMyPoint P(float x, float y) { return global::CAD.Units.CAD.MyPoint(x, y); }

        public int Add(TDrawTool tool, string name, params TMyPoint[] pts) { return Cad.AddShapeByCode(Cad, tool, name, pts, 0, ""); }

        public int Rect(string name, float l, float t, float r, float b) { return Add(TDrawTool.SpRectangle, name, P(l, t), P(r, t), P(r, b), P(l, b)); }

        /// <summary>A left-button press, drag and release in canvas pixels, sent to the form as
        /// its window would send them.</summary>
        public void Drag(int x0, int y0, int x1, int y1, int keys = 0)
        {
            Form.Perform(Messages.WM_MOUSEMOVE, keys, Pack(x0, y0));
            Form.Perform(Messages.WM_LBUTTONDOWN, 1 | keys, Pack(x0, y0));
            Form.Perform(Messages.WM_MOUSEMOVE, 1 | keys, Pack((x0 + x1) / 2, (y0 + y1) / 2));
            Form.Perform(Messages.WM_MOUSEMOVE, 1 | keys, Pack(x1, y1));
            Form.Perform(Messages.WM_LBUTTONUP, keys, Pack(x1, y1));
        }

        public void Click(int x, int y, int keys = 0) { Drag(x, y, x, y, keys); }

        static int Pack(int x, int y) { return (x & 0xFFFF) | (y << 16); }

        public static string TempFile(string ext) { return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ext); }

        public void Dispose() { Form.Free(); }
    }
}
