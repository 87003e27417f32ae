/*
 * A rectangle shape that holds a list of text lines and draws them inside its bounds, with
 * horizontal and vertical alignment, optional word wrap, an optional border, and an optional
 * outline-only rendering. Draw measures each line at the canvas zoom and splits any line wider
 * than the box. It places each line in the unrotated frame, then rotates it about the shape's own
 * center or its root parent's center. SaveToStream writes the flags, lines, alignments and wrap
 * setting after the base data, and LoadFromStream reads them back in that order. A nested factory
 * builds instances for a DrawingCanvas owner.
 */
#nullable enable

using System.ComponentModel;
using Elrevia.Delphi;
using Elrevia.Vcl;

namespace CAD
{

[TUnitName("CAD")]
public class TMyText : TMyRectangle
{
[DefaultValueAttribute(TAlignment.taCenter)]
[BrowsableAttribute(true)]
public TAlignment HAlignment
{
get { TAlignment temp = FHAlignment; return temp; }
set { SetHAlignment(value); }
}
[DefaultValueAttribute(false)]
[BrowsableAttribute(true)]
public bool IsBorder
{
get { bool temp = FIsBorder; return temp; }
set { SetIsBorder(value); }
}
[BrowsableAttribute(true)]
public bool IsSolid
{
get { bool temp = FIsSolid; return temp; }
set { SetIsSolid(value); }
}
[BrowsableAttribute(true)]
public TStrings Lines
{
get { TStrings temp = FLines; return temp; }
// Stores the caller's list object itself rather than a copy, so later edits through either
// reference change the same list, and Dispose frees whichever list is assigned at that time.
set { FLines = value; }
}
[DefaultValueAttribute(TVAlignment.vaMiddle)]
[BrowsableAttribute(true)]
public TVAlignment VAlignment
{
get { TVAlignment temp = FVAlignment; return temp; }
set { SetVAlignment(value); }
}
[DefaultValueAttribute(true)]
[BrowsableAttribute(true)]
public bool WordWrap
{
get { bool temp = FWordWrap; return temp; }
set { SetWordWrap(value); }
}

/// <summary>
/// Draw and the stream methods read and write these fields directly; the setters below only assign
/// them.
/// </summary>
internal TAlignment FHAlignment;
internal bool FIsBorder;
internal bool FIsSolid;
internal TStrings FLines;
internal TVAlignment FVAlignment;
internal bool FWordWrap;
internal void SetHAlignment(TAlignment Value)
{
  {
    FHAlignment = Value;
  }
}

internal void SetIsBorder(bool Value)
{
  {
    FIsBorder = Value;
  }
}

internal void SetIsSolid(bool Value)
{
  {
    FIsSolid = Value;
  }
}

internal void SetVAlignment(TVAlignment Value)
{
  {
    FVAlignment = Value;
  }
}

internal void SetWordWrap(bool Value)
{
  {
    FWordWrap = Value;
  }
}

/// <summary>
/// These defaults match the DefaultValue attributes: no border, centered, middle and wrapped;
/// IsSolid starts true.
/// </summary>
public TMyText(DrawingCanvas AOwner) : base(AOwner)
{
  {
    FIsBorder = false;
    FIsSolid = true;
    FHAlignment = TAlignment.taCenter;
    FVAlignment = TVAlignment.vaMiddle;
    FLines = new TStringList();
    FWordWrap = true;
  }
}

/// <summary>
/// The Disposed_ guard means repeated calls free the line list only once; the list is freed before
/// the base shape is disposed.
/// </summary>
public override void Dispose()
{
  if (Disposed_ == false)
  {
    FLines.Free();
    base.Dispose();
    Disposed_ = true;
  }
}

/// <summary>
/// A 1-based substring that clamps its arguments: an Index below 1 becomes 1, and Count is cut to
/// what remains. For example, ("abcd", 3, 10) yields "cd". Null input, an Index past the end, or a
/// Count of zero or less yields an empty string.
/// </summary>
private static string CopyString(string? S, int Index, int Count)
{
  int Len = S == null ? 0 : S.Length;
  if (Index < 1)
    Index = 1;
  if (S == null || Index > Len || Count <= 0)
    return string.Empty;
  if (Count > Len - Index + 1)
    Count = Len - Index + 1;
  return S.Substring(Index - 1, Count);
}

public override void Draw(TCanvas MyCanvas)
{
  TStringList MyText = null!;
  TMyPoint NewPoint = default;
  string Sss = string.Empty;
  // Sets up the canvas for this shape before the border and the text are drawn.
  CAD.Units.CAD.SetDrawShapeMode(this, MyCanvas);
  if (FIsBorder == true)
    base.Draw(MyCanvas);
  // Corner 0 is rotated back by -FAngle so that all layout below works in the unrotated frame.
  TMyPoint StartPoint = GetPointInZoom(0);
  // The zoom factor scales the box width and height into the same screen units as the measured
  // text.
  float TempC = (float)((DrawingCanvas)Owner).FZoom;
  TPoint TestNewHandle;
  TPoint PartSize;
  TMyPoint Point2;
  try
  {
    // Shapes inside a parent rotate about the root parent's center so that a group turns as one;
    // if this lookup throws, the shape's own center is used.
    if (HasParentShape())
      Point2 = ((DrawingCanvas)Owner).GetRootParentShape(this).GetCenterPointInZoom();
    else
      Point2 = GetCenterPointInZoom();
  }
  catch (System.Exception)
  {
    Point2 = GetCenterPointInZoom();
  }
  if (FIsSolid == false)
  {
    // Outline mode collects the glyphs into a GDI path, which is stroked once all text has been
    // output.
    Elrevia.Vcl.Units.Windows.BeginPath(MyCanvas.Handle);
  }
  StartPoint = CAD.Units.CAD.RotateAPoint(StartPoint, Point2, -FAngle);
  int Temp1, i, Temp2;
  if (FWordWrap == true)
  {
    MyText = new TStringList();
    Temp1 = FLines.Count;
    for (i = 0; i < Temp1; i++)
    {
      TestNewHandle = CAD.Units.CAD.GetTextWidthHeight(MyCanvas, FLines[i], FFont, FAngle, TempC);
      // Only lines wider than the zoomed box width are split; narrower lines are copied unchanged.
      if ((long)System.Math.Round((double)(GetMyWidth() * TempC)) < TestNewHandle.X)
      {
        string Yz = FLines[i];
        int i2 = 1;
        // The prefix grows one character at a time. When it overflows, everything except its last
        // character is emitted and the scan restarts on the rest. With room for 3 characters,
        // "abcdef" gives "abc", then "def" after the loop. The i2 > 1 test lets a single character
        // that is too wide go out on its own line.
        while (i2 <= (Yz == null ? 0 : Yz.Length))
        {
          Sss = CopyString(Yz, 1, i2);
          PartSize = CAD.Units.CAD.GetTextWidthHeight(MyCanvas, Sss, FFont, FAngle, TempC);
          if (PartSize.X > (long)System.Math.Round((double)(GetMyWidth() * TempC)) && i2 > 1)
          {
            MyText.Add(CopyString(Sss, 1, i2 - 1));
            Yz = CopyString(Yz, i2, (Yz == null ? 0 : Yz.Length) - (i2 - 1));
            i2 = 0;
          }
          i2++;
        }
        // Adds the last prefix measured, which holds the unsplit remainder.
        MyText.Add(Sss);
      }
      else
      {
        MyText.Add(FLines[i]);
      }
    }
  }
  if (FWordWrap == true)
  {
    Temp2 = MyText.Count;
    for (i = 0; i < Temp2; i++)
    {
      TestNewHandle = CAD.Units.CAD.GetTextWidthHeight(MyCanvas, MyText[i], FFont, FAngle, TempC);
      // With a box 100 wide and text 40 wide, right alignment offsets the line by 60 and center
      // alignment by 30.
      switch (FHAlignment)
      {
        case TAlignment.taLeftJustify:
          NewPoint.X = StartPoint.X;
          break;
        case TAlignment.taRightJustify:
          NewPoint.X = (float)(StartPoint.X + System.Math.Round((double)(GetMyWidth() * TempC)) - TestNewHandle.X);
          break;
        case TAlignment.taCenter:
          NewPoint.X = (float)(StartPoint.X + (System.Math.Round((double)(GetMyWidth() * TempC)) - TestNewHandle.X) / 2d);
          break;
      }
      // Each line's own height is used as the row height. For middle alignment, a box 100 high and
      // 3 lines of 20 give a top offset of 20 and rows at 20, 40 and 60. For bottom alignment, the
      // rows are at 40, 60 and 80.
      switch (FVAlignment)
      {
        case TVAlignment.vaTop:
          NewPoint.Y = (float)((double)StartPoint.Y + TestNewHandle.Y * i);
          break;
        case TVAlignment.vaMiddle:
          NewPoint.Y = (float)(StartPoint.Y + (System.Math.Round((double)(GetMyHeight() * TempC)) - TestNewHandle.Y * Temp2) / 2d + TestNewHandle.Y * i);
          break;
        case TVAlignment.vaBottom:
          NewPoint.Y = (float)(StartPoint.Y + System.Math.Round((double)(GetMyHeight() * TempC)) - TestNewHandle.Y * (Temp2 - i));
          break;
      }
      // Rotates the position back into the shape's orientation about the same pivot used for
      // StartPoint.
      NewPoint = CAD.Units.CAD.RotateAPoint(NewPoint, Point2, FAngle);
      CAD.Units.CAD.MyLogTextOut(MyCanvas, (int)System.Math.Round((double)NewPoint.X), (int)System.Math.Round((double)NewPoint.Y), MyText[i], FFont, FAngle, TempC);
    }
    // The wrapped list exists only for this call.
    MyText.Free();
  }
  else
  {
    // Without wrap, the same placement rules apply to the stored lines, and overflow is not split.
    Temp2 = FLines.Count;
    for (i = 0; i < Temp2; i++)
    {
      TestNewHandle = CAD.Units.CAD.GetTextWidthHeight(MyCanvas, FLines[i], FFont, FAngle, TempC);
      switch (FHAlignment)
      {
        case TAlignment.taLeftJustify:
          NewPoint.X = StartPoint.X;
          break;
        case TAlignment.taRightJustify:
          NewPoint.X = (float)(StartPoint.X + System.Math.Round((double)(GetMyWidth() * TempC)) - TestNewHandle.X);
          break;
        case TAlignment.taCenter:
          NewPoint.X = (float)(StartPoint.X + (System.Math.Round((double)(GetMyWidth() * TempC)) - TestNewHandle.X) / 2d);
          break;
      }
      switch (FVAlignment)
      {
        case TVAlignment.vaTop:
          NewPoint.Y = (float)((double)StartPoint.Y + TestNewHandle.Y * i);
          break;
        case TVAlignment.vaMiddle:
          NewPoint.Y = (float)(StartPoint.Y + (System.Math.Round((double)(GetMyHeight() * TempC)) - TestNewHandle.Y * Temp2) / 2d + TestNewHandle.Y * i);
          break;
        case TVAlignment.vaBottom:
          NewPoint.Y = (float)(StartPoint.Y + System.Math.Round((double)(GetMyHeight() * TempC)) - TestNewHandle.Y * (Temp2 - i));
          break;
      }
      NewPoint = CAD.Units.CAD.RotateAPoint(NewPoint, Point2, FAngle);
      CAD.Units.CAD.MyLogTextOut(MyCanvas, (int)System.Math.Round((double)NewPoint.X), (int)System.Math.Round((double)NewPoint.Y), FLines[i], FFont, FAngle, TempC);
    }
  }
  // With no lines, FInfo is centered in the box instead, so an empty text shape still shows
  // something.
  if (FLines.Count == 0)
  {
    TestNewHandle = CAD.Units.CAD.GetTextWidthHeight(MyCanvas, FInfo, FFont, FAngle, TempC);
    NewPoint.X = (float)(StartPoint.X + (System.Math.Round((double)(GetMyWidth() * TempC)) - TestNewHandle.X) / 2d);
    NewPoint.Y = (float)(StartPoint.Y + (System.Math.Round((double)(GetMyHeight() * TempC)) - TestNewHandle.Y) / 2d);
    NewPoint = CAD.Units.CAD.RotateAPoint(NewPoint, Point2, FAngle);
    CAD.Units.CAD.MyLogTextOut(MyCanvas, (int)System.Math.Round((double)NewPoint.X), (int)System.Math.Round((double)NewPoint.Y), FInfo, FFont, FAngle, TempC);
  }
  // Closes and strokes the path opened in outline mode.
  if (FIsSolid == false)
  {
    Elrevia.Vcl.Units.Windows.EndPath(MyCanvas.Handle);
    Elrevia.Vcl.Units.Windows.StrokePath(MyCanvas.Handle);
  }
}

/// <summary>
/// After the base flip, corners 0↔1 and 2↔3 are swapped; a nonzero angle has π added to it.
/// </summary>
public override void FlipHoriz()
{
  TMyPoint TempPoint;
  base.FlipHoriz();
  TempPoint = GetPoint(0);
  SetPoint(0, GetPoint(1));
  SetPoint(1, TempPoint);
  TempPoint = GetPoint(2);
  SetPoint(2, GetPoint(3));
  SetPoint(3, TempPoint);
  if (FAngle != 0.0)
    FAngle = (float)(System.Math.PI + FAngle);
}

/// <summary>
/// After the base flip, corners 0↔3 and 1↔2 are swapped; a nonzero angle has 2π, a full turn, added
/// to it.
/// </summary>
public override void FlipVert()
{
  TMyPoint TempPoint;
  base.FlipVert();
  TempPoint = GetPoint(0);
  SetPoint(0, GetPoint(3));
  SetPoint(3, TempPoint);
  TempPoint = GetPoint(1);
  SetPoint(1, GetPoint(2));
  SetPoint(2, TempPoint);
  if (FAngle != 0.0)
    FAngle = (float)(6.283185307179586 + FAngle);
}

public override string GetInfo()
{
  string result;
  result = Info;
  return result;
}

/// <summary>
/// After the base data, two flag bytes are always read. The lines, alignments and wrap flag are
/// read only when the owner's DiskFileVersion equals "XP.a" under ordinal comparison. Otherwise the
/// constructor defaults stay in place. Lines are appended to the existing list.
/// </summary>
public override void LoadFromStream(TStream AStream)
{
  int id3 = 0, i, Sss = 0;
  byte ID8 = 0;
  base.LoadFromStream(AStream);
  AStream.ReadBuffer(ref ID8, 1);
  FIsBorder = ID8 != 0;
  AStream.ReadBuffer(ref ID8, 1);
  FIsSolid = ID8 != 0;
  if (string.CompareOrdinal(((DrawingCanvas)Owner).DiskFileVersion, "XP.a") == 0)
  {
    AStream.ReadBuffer(ref id3, 4);
    for (i = 0; i < id3; i++)
    {
      AStream.ReadBuffer(ref Sss, 4);
      // Each line is preceded by its 4-byte length.
      FLines.Add(CAD.Units.CAD.ReadStrBuffer(AStream, Sss));
    }
    AStream.ReadBuffer(ref ID8, 1);
    // The alignments are stored as single bytes and cast straight back to their enums.
    FVAlignment = (TVAlignment)ID8;
    AStream.ReadBuffer(ref ID8, 1);
    FHAlignment = (TAlignment)ID8;
    AStream.ReadBuffer(ref ID8, 1);
    FWordWrap = ID8 != 0;
  }
}

/// <summary>
/// Resizes the corners to fit Info at zoom 1. A rotated shape is first unrotated about its center
/// and turned back afterwards. Points 1 and 2 move to the text width, points 2 and 3 move to the
/// text height, and the center is recomputed.
/// </summary>
public void reCaclpoints(TCanvas MyCanvas)
{
  TPoint textWH;
  double sa = 0;
  if (FAngle != 0.0)
  {
    sa = FAngle;
    RotateChangeValueByAngle(GetCenterPoint(), -sa);
  }
  textWH = CAD.Units.CAD.GetTextWidthHeight(MyCanvas, Info, FFont, sa, 1d);
  ThePoints[1].X = (float)((double)ThePoints[0].X + textWH.X);
  ThePoints[1].Y = ThePoints[0].Y;
  ThePoints[2].X = ThePoints[1].X;
  textWH = CAD.Units.CAD.GetTextWidthHeight(MyCanvas, Info, FFont, sa, 1d);
  ThePoints[2].Y = (float)((double)ThePoints[0].Y + textWH.Y);
  ThePoints[3].X = ThePoints[0].X;
  ThePoints[3].Y = ThePoints[2].Y;
  if (FAngle != 0.0)
    RotateChangeValueByAngle(GetCenterPoint(), sa);
  CenterPoint = ComputeCenterPoint();
}

/// <summary>
/// Always writes the full layout: the two flags, a 4-byte line count, each line as a 4-byte length
/// followed by its text, then the two alignment bytes and the wrap byte.
/// </summary>
public override void SaveToStream(TStream AStream)
{
  int id3, i;
  base.SaveToStream(AStream);
  byte ID8 = (byte)(FIsBorder ? 1 : 0);
  AStream.WriteBuffer(ID8, 1);
  ID8 = (byte)(FIsSolid ? 1 : 0);
  AStream.WriteBuffer(ID8, 1);
  id3 = FLines.Count;
  AStream.WriteBuffer(id3, 4);
  int Temp1 = FLines.Count;
  for (i = 0; i < Temp1; i++)
  {
    string Line = FLines[i];
    id3 = Line == null ? 0 : Line.Length;
    AStream.WriteBuffer(id3, 4);
    ((DrawingCanvas)Owner).WriteStrBuffer(AStream, FLines[i], id3);
  }
  ID8 = (byte)FVAlignment;
  AStream.WriteBuffer(ID8, 1);
  ID8 = (byte)FHAlignment;
  AStream.WriteBuffer(ID8, 1);
  ID8 = (byte)(FWordWrap ? 1 : 0);
  AStream.WriteBuffer(ID8, 1);
}

/// <summary>
/// Skips self-assignment. Every field is read through an as-cast to TMyText, so Source needs to be
/// a text shape. The lines are copied with Assign rather than sharing the list reference.
/// </summary>
public override void AssignAShape(TMyShape Source)
{
  if (object.Equals(this, Source) == false)
  {
    base.AssignAShape(Source);
    FIsBorder = (Source as TMyText).IsBorder;
    FIsSolid = (Source as TMyText).IsSolid;
    FLines.Assign((Source as TMyText).Lines);
    FHAlignment = (Source as TMyText).HAlignment;
    FVAlignment = (Source as TMyText).VAlignment;
    FWordWrap = (Source as TMyText).WordWrap;
  }
}

/// <summary>
/// Registers TMyText under the rectangle factory as its parent class. Instance28 is the shared
/// instance, and CreateShape builds a new text shape owned by the given canvas.
/// </summary>
[System.CLSCompliantAttribute(false)]
[System.Runtime.InteropServices.ComVisibleAttribute(false)]
public class TextShapeFactory : TMyRectangle.RectangleFactory
{
  public static TMyText.TextShapeFactory Instance28 = new TMyText.TextShapeFactory();

  public TextShapeFactory()
    : base()
  {
    FInstanceTypeHandle = typeof (TMyText).TypeHandle;
    FClassParent = TMyRectangle.RectangleFactory.Instance;
  }

  public override object CreateShape
  (
    DrawingCanvas AOwner
  )
  {
    object result = new TMyText(AOwner);
    return result;
  }
}

/// <summary>
/// Runs the static constructor of CAD.Units.CAD before TMyText is first used, since drawing,
/// measuring and loading all call its static helpers.
/// </summary>
static TMyText()
{
  System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
}
}
}
