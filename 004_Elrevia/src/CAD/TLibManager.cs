/*
 * Keeps a symbol library as one in-memory stream: a 10-character version tag followed by
 * back-to-back records. Each record is a length-prefixed name, a 4-byte body size, then width and
 * height, an optional user-data block and a count-prefixed list of shapes. Lookups walk the
 * records from offset 10 by skipping bodies via their size headers. Deletion copies the bytes
 * around a record, insertion cuts off the tail, writes the record and re-appends the tail, and
 * rename, replace and move combine the two. Shape coordinates are stored as fractions of the
 * group's bounding box and scaled back on reading. The shared DrawingCanvas creates the shapes
 * while reading and holds the disk version decoded from the tag, which decides whether user-data
 * blocks are read.
 */
using System;
using Elrevia.Delphi;
using Elrevia.Vcl;

namespace CAD
{
    public partial class TLibManager : IDisposable
    {

        /// <summary>
        /// Path of the last file loaded; it is reset to empty whenever a load fails.
        /// </summary>
        internal string FLibFileName;
        public bool IsOldLib;
        /// <summary>
        /// Holds the whole library image; the record read and write methods seek it to the offset
        /// they are given before touching it.
        /// </summary>
        public TMemoryStream LibStream;
        /// <summary>
        /// Creates and owns the shapes built while reading, holds the DiskFileVersion set by
        /// ReadLibTag, and has its Zoom changed when thumbnails are drawn.
        /// </summary>
        public DrawingCanvas mcad;
        protected internal bool Disposed_;

        public TLibManager()
        {
            FLibFileName = "";
            LibStream = new TMemoryStream();
            mcad = new DrawingCanvas(null);
            int CharCount = default, NowPosition = default;
            // A fresh library is just the 10-character tag, so record walks start at offset 10.
            WriteLibTag(ref CharCount, ref NowPosition);
        }

        /// <summary>
        /// If the file cannot be loaded, FLibFileName is reset to empty and the exception is
        /// swallowed. mcad is still created on failure, so the object remains usable and disposable.
        /// </summary>
        public TLibManager(string FileName)
        {
            int CharCount = default, NowPosition = default;
            try
            {
                LibStream = new TMemoryStream();
                LibStream.LoadFromFile(FileName);
                FLibFileName = FileName;
                mcad = new DrawingCanvas(null);
                // Reading the tag sets mcad.DiskFileVersion, which later decides whether user-data
                // blocks are read.
                ReadLibTag(ref CharCount, ref NowPosition);
            }
            catch (Exception)
            {
                FLibFileName = "";
                if (mcad == null)
                    mcad = new DrawingCanvas(null);
            }
        }

        public virtual void Dispose()
        {
            // The flag makes repeated Dispose calls free the stream and canvas only once.
            if (!Disposed_)
            {
                LibStream.Free();
                mcad.Free();
                Disposed_ = true;
            }
        }

        public void AppendNewShape(string CmbShapeName, TMyShape[] mMyShapes, TUserData mUserDataRecords, int BaseWidth, int BaseHeight)
        {
            // Inserting at the current end leaves no tail to move, because FromPosition is then
            // not below Size - 1.
            InsertNewShape((int)LibStream.Size, CmbShapeName, mMyShapes, mUserDataRecords, BaseWidth, BaseHeight);
        }

        public void Clear()
        {
            LibStream.Clear();
            LibStream.SetSize(0L);
            int CharCount = default, NowPosition = default;
            // Leaves exactly the 10-byte tag, the same state as a new empty library.
            WriteLibTag(ref CharCount, ref NowPosition);
        }

        public void DeleteShape(string CmbShapeName)
        {
            TMemoryStream FTempStream;
            int MyPosition = default, MySize = default;
            // GetExistShape yields the record start and its full length, including the name and
            // size headers.
            if (GetExistShape(CmbShapeName, ref MyPosition, ref MySize))
            {
                FTempStream = new TMemoryStream();
                LibStream.Position = 0;
                // The whole library is copied aside first because LibStream is then rebuilt from
                // that copy.
                FTempStream.CopyFrom(LibStream, LibStream.Size);
                FTempStream.Position = 0;
                LibStream.Clear();
                // Keeps the tag and every record before the deleted one. Example: a 25-byte record
                // at 10 in a 60-byte stream keeps bytes 0 to 9, skips 10 to 34 and appends the 25
                // bytes starting at 35.
                LibStream.CopyFrom(FTempStream, MyPosition);
                FTempStream.Position = MyPosition + MySize;
                // Nothing is appended when the deleted record was the last one.
                if (FTempStream.Size - (MyPosition + MySize) > 0)
                {
                    LibStream.CopyFrom(FTempStream, FTempStream.Size - (MyPosition + MySize));
                }
                FTempStream.Free();
            }
        }

        /// <summary>
        /// Reads one record by name into the caller's arrays, user data and size; returns false and
        /// leaves the outputs unchanged when the name is absent.
        /// </summary>
        public bool GetCmbShape(string CmbShapeName, ref TMyPoint[] mLinkPoints, ref TUserData mUserDataRecords, ref TMyShape[] mMyShapes, ref int mWidth, ref int mHeight, bool IsconverttoLink = false)
        {
            bool Result = false;
            int DataPosition;
            int NowPosition = 0, My_Pos = default, My_Size = default, Count = default;
            if (GetExistShape(CmbShapeName, ref My_Pos, ref My_Size))
            {
                ReadCmbShapeName(My_Pos, ref Count, ref NowPosition);
                ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                ReadWidthHeight(NowPosition, ref mWidth, ref mHeight, ref Count, ref NowPosition);
                DataPosition = NowPosition;
                // ReadLibTag rereads the library tag at offset 0 and moves NowPosition to 10, so
                // the position is restored afterwards. Only a library tagged TCADLIBX.a is taken
                // to carry a user-data block in its records.
                if (CompareStr(ReadLibTag(ref Count, ref NowPosition), "TCADLIBX.a") == 0)
                {
                    NowPosition = DataPosition;
                    // ReadUserDataRecords reads only when DiskFileVersion is XP.8, XP.9 or XP.a;
                    // otherwise NowPosition stays at DataPosition and the user data is not
                    // changed.
                    ReadUserDataRecords(NowPosition, ref mUserDataRecords, ref Count, ref NowPosition);
                }
                else
                    NowPosition = DataPosition;
                // With IsconverttoLink false, link points stay in mMyShapes as shapes and
                // mLinkPoints comes back empty.
                ReadShapes(ref mMyShapes, ref mLinkPoints, NowPosition, ref Count, ref NowPosition, mWidth, mHeight, IsconverttoLink);
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Same as GetCmbShape, except that a user-data block is expected only under the TCADLIBX.8
        /// tag, so a library still tagged .8 can be read during an upgrade.
        /// </summary>
        public bool GetCmbShapeforX8(string CmbShapeName, ref TMyPoint[] mLinkPoints, ref TUserData mUserDataRecords, ref TMyShape[] mMyShapes, ref int mWidth, ref int mHeight, bool IsconverttoLink = false)
        {
            bool Result = false;
            int DataPosition;
            int NowPosition = 0, My_Pos = default, My_Size = default, Count = default;
            if (GetExistShape(CmbShapeName, ref My_Pos, ref My_Size))
            {
                ReadCmbShapeName(My_Pos, ref Count, ref NowPosition);
                ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                ReadWidthHeight(NowPosition, ref mWidth, ref mHeight, ref Count, ref NowPosition);
                DataPosition = NowPosition;
                if (CompareStr(ReadLibTag(ref Count, ref NowPosition), "TCADLIBX.8") == 0)
                {
                    NowPosition = DataPosition;
                    ReadUserDataRecords(NowPosition, ref mUserDataRecords, ref Count, ref NowPosition);
                }
                else
                    NowPosition = DataPosition;
                ReadShapes(ref mMyShapes, ref mLinkPoints, NowPosition, ref Count, ref NowPosition, mWidth, mHeight, IsconverttoLink);
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Same as GetCmbShape, except that a user-data block is expected only under the TCADLIBX.9
        /// tag.
        /// </summary>
        public bool GetCmbShapeforX9(string CmbShapeName, ref TMyPoint[] mLinkPoints, ref TUserData mUserDataRecords, ref TMyShape[] mMyShapes, ref int mWidth, ref int mHeight, bool IsconverttoLink = false)
        {
            bool Result = false;
            int DataPosition;
            int NowPosition = 0, My_Pos = default, My_Size = default, Count = default;
            if (GetExistShape(CmbShapeName, ref My_Pos, ref My_Size))
            {
                ReadCmbShapeName(My_Pos, ref Count, ref NowPosition);
                ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                ReadWidthHeight(NowPosition, ref mWidth, ref mHeight, ref Count, ref NowPosition);
                DataPosition = NowPosition;
                if (CompareStr(ReadLibTag(ref Count, ref NowPosition), "TCADLIBX.9") == 0)
                {
                    NowPosition = DataPosition;
                    ReadUserDataRecords(NowPosition, ref mUserDataRecords, ref Count, ref NowPosition);
                }
                else
                    NowPosition = DataPosition;
                ReadShapes(ref mMyShapes, ref mLinkPoints, NowPosition, ref Count, ref NowPosition, mWidth, mHeight, IsconverttoLink);
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Draws a named record centred in a Square-by-Square bitmap filled with BackColor; when
        /// the name is absent, only the background is drawn.
        /// </summary>
        public void GetCmbShapeImage(string CmbShapeName, double Square, TBitmap ABitmap, TColor BackColor)
        {
            int j;
            int FromX, FromY;
            TUserData UserDataRecords = new TUserData();
            TMyPoint[] LinkPoints = null;
            TMyShape[] mMyShapes = null;
            int mWidth = default, mHeight = default;
            GetCmbShape(CmbShapeName, ref LinkPoints, ref UserDataRecords, ref mMyShapes, ref mWidth, ref mHeight, false);
            // Zero sizes become 1 so the zoom divisions below cannot divide by zero.
            if (mWidth == 0)
                mWidth = 1;
            if (mHeight == 0)
                mHeight = 1;
            // The zoom fits the larger side into Square minus 2 pixels. Example: Square 34, width
            // 64 and height 32 give 34/64 < 34/32, so Zoom = 32/64 = 0.5, FromX = round((34 - 32)
            // / 2) = 1 and FromY = round((34 - 16) / 2) = 9.
            if (Square / mWidth < Square / mHeight)
                mcad.Zoom = (Square - 2) / mWidth;
            else
                mcad.Zoom = (Square - 2) / mHeight;
            ABitmap.Width = (int)(long)Math.Round(Square);
            ABitmap.Height = (int)(long)Math.Round(Square);

            ABitmap.Canvas.Brush.Style = TBrushStyle.bsSolid;
            ABitmap.Canvas.Brush.Color = BackColor;
            ABitmap.Canvas.FillRect(Elrevia.Vcl.Units.Types.Rect(0, 0, ABitmap.Width, ABitmap.Height));
            FromX = (int)(long)Math.Round((Square - mWidth * mcad.Zoom) / 2);
            FromY = (int)(long)Math.Round((Square - mHeight * mcad.Zoom) / 2);

            int oldmMyShapesLength;
            if (mMyShapes == null)
                oldmMyShapesLength = 0;
            else
                oldmMyShapesLength = mMyShapes.Length;
            for (j = 0; j <= oldmMyShapesLength - 1; j++)
            {
                if (!(mMyShapes[j] is TMyLinkPoint))
                {
                    // The offsets are divided by Zoom because the shapes are in unzoomed units.
                    // The shift is undone after drawing and each drawn shape is then disposed.
                    // Link points are neither drawn nor disposed.
                    CAD.Units.CAD.OffsetAllPoints(mMyShapes[j], FromX / mcad.Zoom, FromY / mcad.Zoom);
                    mMyShapes[j].Draw(ABitmap.Canvas);
                    CAD.Units.CAD.OffsetAllPoints(mMyShapes[j], -FromX / mcad.Zoom, -FromY / mcad.Zoom);
                    mMyShapes[j].Dispose();
                }
            }
            UserDataRecords.Free();
        }

        /// <summary>
        /// Returns the name of the Id-th record, counted from zero, or an empty string when the
        /// walk ends before reaching Id.
        /// </summary>
        public string GetCmbShapesNameByID(int Id)
        {
            int i;
            int Position, Size;
            string Result = "";
            i = 0;
            int NowPosition = default, Count = default;
            if (LibStream.Size != 0)
            {
                LibStream.Position = 0;
                ReadLibTag(ref Count, ref NowPosition);
                // The walk continues past a match to the end of the stream or to the first bad
                // size.
                for (Position = NowPosition; Position < LibStream.Size; Position = NowPosition)
                {
                    string ShapeName = ReadCmbShapeName(NowPosition, ref Count, ref NowPosition);
                    if (i == Id)
                    {
                        Result = ShapeName;
                    }
                    Size = ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                    if (!IsShapeSizeInStream(NowPosition, Size))
                        break;
                    NowPosition += Size;
                    i++;
                }
            }
            return Result;
        }

        /// <summary>
        /// Finds the first record whose name matches exactly by ordinal comparison. Position and
        /// Size are meaningful only when the result is true.
        /// </summary>
        public bool GetExistShape(string CmbShapeName, ref int Position, ref int Size)
        {
            int ShapePosition;
            bool Result;
            int NameCount, NowPosition = default, Count = default, Position1;

            if (LibStream.Size == 0)
                Result = false;
            else
            {
                Position1 = -1;
                Result = false;
                LibStream.Position = 0;
                ReadLibTag(ref Count, ref NowPosition);

                for (ShapePosition = NowPosition; ShapePosition < LibStream.Size; ShapePosition = NowPosition)
                {
                    Position1 = ShapePosition;

                    string myStr = ReadCmbShapeName(NowPosition, ref Count, ref NowPosition);
                    if (CompareStr(CmbShapeName, myStr) == 0)
                    {
                        // Count still holds 1 + the name length here, so it is saved before
                        // ReadCmbShapeSize sets Count to 4. Example: name "AB" (3 bytes) with a
                        // 40-byte body gives Size 3 + 40 + 4 = 47, the full record length
                        // DeleteShape removes.
                        NameCount = Count;
                        Size = ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                        Size = NameCount + Size + Count;
                        Result = true;
                        break;
                    }
                    Size = ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                    if (!IsShapeSizeInStream(NowPosition, Size))
                        break;
                    NowPosition += Size;
                }
                Position = Position1;
                if (Position1 == -1)
                    Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Writes a complete record at FromPosition. Any bytes from FromPosition onward are cut off
        /// first and re-appended afterwards, so the following records move down intact.
        /// </summary>
        public void InsertNewShape(int FromPosition, string CmbShapeName, TMyShape[] mMyShapes, TUserData mUserDataRecords, int BaseWidth, int BaseHeight)
        {
            int MySize, SizePosition;
            bool IsNeedMove = false;
            TMemoryStream FTempStream = null;

            // When FromPosition lies inside the data, the tail is saved to FTempStream and the
            // stream is truncated to FromPosition.
            if (FromPosition < LibStream.Size - 1)
            {
                IsNeedMove = true;
                FTempStream = new TMemoryStream();
                LibStream.Position = FromPosition;
                FTempStream.CopyFrom(LibStream, LibStream.Size - FromPosition);
                LibStream.SetSize((long)FromPosition);
                LibStream.Position = 0;
            }
            int Count = default, NowPosition = default;
            WriteCmbShapeName(CmbShapeName, FromPosition, ref Count, ref NowPosition);
            MySize = 0;
            // The size is first written as 0 and patched later, because the user-data and shape
            // byte counts are known only after those parts are written.
            SizePosition = NowPosition;
            WriteCmbShapeSize(MySize, NowPosition, ref Count, ref NowPosition);
            int WidthHeightCount = default;
            WriteWidthHeight(BaseWidth, BaseHeight, NowPosition, ref WidthHeightCount, ref NowPosition);
            int ShapesCount = default, UserDataCount = default;
            WriteUserDataRecords(ref mUserDataRecords, NowPosition, ref UserDataCount, ref NowPosition);
            WriteShapes(mMyShapes, BaseWidth, BaseHeight, NowPosition, ref ShapesCount, ref NowPosition);
            LibStream.Position = SizePosition;
            // Body size is 8 for width and height, plus the user-data bytes and the shape bytes.
            // It excludes the name and the size field itself, which matches how the walkers skip
            // bodies.
            MySize = WidthHeightCount + ShapesCount + UserDataCount;
            WriteCmbShapeSize(MySize, SizePosition, ref Count, ref NowPosition);
            if (IsNeedMove)
            {
                // The saved tail goes after the new record, at the current end of the stream.
                LibStream.Position = LibStream.Size;
                FTempStream.Position = 0;
                LibStream.CopyFrom(FTempStream, 0L);
            }
        }

        /// <summary>
        /// Replaces the stream content from a file. The tag is decoded on the next record walk,
        /// since each walk begins with ReadLibTag.
        /// </summary>
        public bool LoadFromFile(string FileName)
        {
            bool Result;
            try
            {
                LibStream.LoadFromFile(FileName);
                Result = true;
                FLibFileName = FileName;
            }
            catch (Exception)
            {
                FLibFileName = "";
                Result = false;
            }
            return Result;
        }

        public bool LoadFromOldFile(string FileName)
        {
            bool Result;
            // The stream is loaded only after IsOLDTCADLibFile accepts the file; a refused file
            // leaves the current content and name unchanged.
            if (CAD.Units.CAD.IsOLDTCADLibFile(FileName))
            {
                LibStream.LoadFromFile(FileName);
                Result = true;
                FLibFileName = FileName;
            }
            else
                Result = false;
            return Result;
        }

        /// <summary>
        /// Moves a symbol so it sits before the reference symbol. An empty reference moves it to
        /// the first slot, at offset 10. When the reference lies after this symbol, the target
        /// shifts back by this record's size, because this record is deleted first.
        /// </summary>
        public bool MoveCmbShapeBeforeByName(string thisCmbShapeName, string referCmbShapeName)
        {
            int NewPosition = default, This_Position = default, Refer_Position = default, This_Size = default, Refer_Size = default, mWidth = default, mHeight = default;
            TMyShape[] mMyShapes = null;
            TMyPoint[] mLinkPoints = null;
            bool Result = false;
            if (GetExistShape(thisCmbShapeName, ref This_Position, ref This_Size))
            {
                if (CompareStr(referCmbShapeName, "") != 0)
                {
                    if (!GetExistShape(referCmbShapeName, ref Refer_Position, ref Refer_Size))
                        return Result;
                    if (Refer_Position > This_Position)
                        NewPosition = Refer_Position - This_Size;
                    else
                        NewPosition = Refer_Position;
                }
                if (CompareStr(referCmbShapeName, "") == 0)
                    NewPosition = 10;
                TUserData Temp__prop = new TUserData();
                // Link points are kept as shapes while reading, so they are reinserted with the rest.
                if (GetCmbShape(thisCmbShapeName, ref mLinkPoints, ref Temp__prop, ref mMyShapes, ref mWidth, ref mHeight, false))
                {
                    // The record is read before it is deleted, because DeleteShape removes the
                    // bytes that GetCmbShape parses.
                    DeleteShape(thisCmbShapeName);
                    InsertNewShape(NewPosition, thisCmbShapeName, mMyShapes, Temp__prop, mWidth, mHeight);
                    Result = true;
                }
                Temp__prop.Free();
            }
            return Result;
        }

        /// <summary>
        /// Reads a 1-byte length and then that many one-byte characters, so a name holds at most
        /// 255 characters. Count gets 1 + length and NowPosition the offset just past the name.
        /// </summary>
        public string ReadCmbShapeName(int FromPosition, ref int Count, ref int NowPosition)
        {
            LibStream.Position = FromPosition;
            string Result;
            byte StrLength = default;
            LibStream.ReadBuffer(ref StrLength, 1);
            Result = ReadStrBuffer(LibStream, StrLength);
            NowPosition = (int)LibStream.Position;
            Count = 1 + StrLength;
            return Result;
        }

        /// <summary>
        /// Reads the 4-byte body size, which excludes the name and this field.
        /// </summary>
        public int ReadCmbShapeSize(int FromPosition, ref int Count, ref int NowPosition)
        {
            LibStream.Position = FromPosition;
            int Result = default;
            LibStream.ReadBuffer(ref Result, 4);
            NowPosition = (int)LibStream.Position;
            Count = 4;
            return Result;
        }

        /// <summary>
        /// Reads from offset 0 whatever the walk position, decodes the 10-character tag into
        /// mcad.DiskFileVersion and leaves NowPosition at 10. An unrecognised tag sets the version
        /// to empty.
        /// </summary>
        public string ReadLibTag(ref int Count, ref int NowPosition)
        {
            LibStream.Position = 0;
            string Result;
            if (LibStream.Size >= 10)
            {
                Result = ReadStrBuffer(LibStream, 10);
                Count = 10;
                NowPosition = (int)LibStream.Position;
                if (CompareStr(Result, "TCADLIBX.a") == 0)
                    mcad.DiskFileVersion = "XP.a";
                else if (CompareStr(Result, "TCADLIBX.9") == 0)
                    mcad.DiskFileVersion = "XP.9";
                else if (CompareStr(Result, "TCADLIBX.8") == 0)
                    mcad.DiskFileVersion = "XP.8";
                else if (CompareStr(Result, "TCADLIBX.7") == 0)
                    mcad.DiskFileVersion = "XP.7";
                else if (CompareStr(Result, "TCADLIBX.6") == 0)
                    mcad.DiskFileVersion = "XP.6";
                else if (CompareStr(Result, "TCADLIBX.3") == 0)
                    mcad.DiskFileVersion = "XP.4";
                else if (CompareStr(Result, "TCADLIBX.2") == 0)
                    mcad.DiskFileVersion = "XP.2";
                else
                    mcad.DiskFileVersion = "";
            }
            else
            {
                // A stream shorter than the tag yields an empty tag and NowPosition -1, and
                // DiskFileVersion keeps its previous value.
                Result = "";
                Count = 0;
                NowPosition = -1;
            }
            return Result;
        }

        /// <summary>
        /// Reads a 4-byte shape count, then for each shape a 16-character padded class name
        /// followed by the shape's own stream data, rebuilding each shape through mcad.
        /// </summary>
        public bool ReadShapes(ref TMyShape[] mMyShapes, ref TMyPoint[] mLinkPoints, int FromPosition, ref int Count, ref int NowPosition, int mWidth, int mHeight, bool IsConvertoLink = false)
        {
            int i;
            int j;
            TMyShape MyShapeTemp;
            bool Result;
            int NumOfShape = default, MyPosition, MySize;
            string MyShapeClassName;
            mMyShapes = new TMyShape[0];
            mLinkPoints = new TMyPoint[0];
            LibStream.Position = FromPosition;
            LibStream.ReadBuffer(ref NumOfShape, 4);
            Count = 4;
            // The canvas is reset to zoom 1 and emptied before new shapes are created on it.
            mcad.Zoom = 1;
            mcad.DeleteAllShapes();
            // The loop also ends when fewer than 16 bytes remain, so a count larger than the data
            // does not read a class name past the end.
            for (j = 0; j <= NumOfShape - 1 && LibStream.Size - LibStream.Position >= 16; j++)
            {
                MyShapeClassName = ReadStrBuffer(LibStream, 16);
                Count = Count + 16;
                MyPosition = (int)LibStream.Position;
                // With IsConvertoLink, a TMyLinkPoint is returned only as its scaled centre point
                // in mLinkPoints and not as a shape.
                if (IsConvertoLink && CompareStr(Elrevia.Vcl.Units.SysUtils.Trim(MyShapeClassName), "TMyLinkPoint") == 0)
                {
                    MyShapeTemp = mcad.CreateShapeByName(Elrevia.Vcl.Units.SysUtils.Trim(MyShapeClassName), mcad);
                    MyShapeTemp.LoadFromStream(LibStream);
                    MySize = (int)LibStream.Position;
                    Count = Count + MySize - MyPosition;
                    int PointsCount = MyShapeTemp.GetPointsCount();
                    for (i = 0; i <= PointsCount - 1; i++)
                    {
                        // Stored coordinates are fractions of the bounding box, and multiplying by
                        // the stored width and height scales them back, relative to 0,0. Example:
                        // X 0.5 with mWidth 100 gives 50.
                        MyShapeTemp.ThePoints[i].X = (float)((double)MyShapeTemp.ThePoints[i].X * mWidth);
                        MyShapeTemp.ThePoints[i].Y = (float)((double)MyShapeTemp.ThePoints[i].Y * mHeight);
                    }
                    Array.Resize(ref mLinkPoints, mLinkPoints.Length + 1);
                    mLinkPoints[mLinkPoints.Length - 1] = MyShapeTemp.GetCenterPoint();
                }
                else
                {
                    Array.Resize(ref mMyShapes, mMyShapes.Length + 1);
                    MyShapeTemp = mcad.CreateShapeByName(Elrevia.Vcl.Units.SysUtils.Trim(MyShapeClassName), mcad);
                    mMyShapes[mMyShapes.Length - 1] = MyShapeTemp;
                    MyShapeTemp.LoadFromStream(LibStream);
                    // Names are blanked, as WriteShapes also does before saving.
                    MyShapeTemp.Name = "";
                    MySize = (int)LibStream.Position;
                    Count = Count + MySize - MyPosition;
                    int PointsCount = MyShapeTemp.GetPointsCount();
                    for (i = 0; i <= PointsCount - 1; i++)
                    {
                        MyShapeTemp.ThePoints[i].X = (float)((double)MyShapeTemp.ThePoints[i].X * mWidth);
                        MyShapeTemp.ThePoints[i].Y = (float)((double)MyShapeTemp.ThePoints[i].Y * mHeight);
                    }
                    // The text anchor is stored as a fraction too, so it is scaled the same way as
                    // the points.
                    MyShapeTemp.TextOutPoint.X = (float)((double)MyShapeTemp.TextOutPoint.X * mWidth);
                    MyShapeTemp.TextOutPoint.Y = (float)((double)MyShapeTemp.TextOutPoint.Y * mHeight);
                }
            }
            NowPosition = (int)LibStream.Position;
            Result = true;
            return Result;
        }

        /// <summary>
        /// Clears mUserDataRecords, then reads a 4-byte entry count. For each entry it reads a
        /// 4-byte length with characters for the key, then the same for the value. Returns false
        /// and reads nothing unless DiskFileVersion is XP.8, XP.9 or XP.a.
        /// </summary>
        public bool ReadUserDataRecords(int FromPosition, ref TUserData mUserDataRecords, ref int Count, ref int NowPosition)
        {
            int Num;
            bool Result = false;
            int StrLength = default, DataNum = default;
            if (CompareStr(mcad.DiskFileVersion, "XP.8") == 0 ||
                CompareStr(mcad.DiskFileVersion, "XP.9") == 0 ||
                CompareStr(mcad.DiskFileVersion, "XP.a") == 0)
            {
                mUserDataRecords.ClearAll();
                LibStream.Position = FromPosition;
                LibStream.ReadBuffer(ref DataNum, 4);
                Count = 4;
                // The loop stops early when fewer than 8 bytes remain, which is the size of the
                // two length fields of an entry.
                for (Num = 0; Num <= DataNum - 1 && LibStream.Size - LibStream.Position >= 8; Num++)
                {
                    LibStream.ReadBuffer(ref StrLength, 4);
                    Count = Count + 4;
                    // Lengths are stored in 4 bytes but cast to byte here, in line with the
                    // 255-character cap WriteUserDataRecords applies.
                    string Title = ReadStrBuffer(LibStream, (byte)StrLength);
                    Count = Count + StrLength;
                    LibStream.ReadBuffer(ref StrLength, 4);
                    Count = Count + 4;
                    string UserDataValue = ReadStrBuffer(LibStream, (byte)StrLength);
                    Count = Count + StrLength;
                    mUserDataRecords.AddKeyandValue(Title, UserDataValue);
                }
                NowPosition = (int)LibStream.Position;
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Reads width then height as 4-byte integers, the first 8 bytes of a record body.
        /// </summary>
        public bool ReadWidthHeight(int FromPosition, ref int mWidth, ref int mHeight, ref int Count, ref int NowPosition)
        {
            LibStream.Position = FromPosition;
            LibStream.ReadBuffer(ref mWidth, 4);
            LibStream.ReadBuffer(ref mHeight, 4);
            Count = 8;
            NowPosition = (int)LibStream.Position;
            bool Result = true;
            return Result;
        }

        /// <summary>
        /// Reinserting at the old offset works because, after the delete, that offset is where the
        /// following record starts, so the renamed record keeps its place in the order.
        /// </summary>
        public bool RenameCmbShapeName(string OldName, string NewName)
        {
            bool Result = false;
            int MyPosition = default, MySize = default;
            TMyPoint[] mLinkPoints = null;
            TMyShape[] mMyShapes = null;
            int Width = default, Height = default;
            if (GetExistShape(OldName, ref MyPosition, ref MySize))
            {
                TUserData UserData = new TUserData();
                GetCmbShape(OldName, ref mLinkPoints, ref UserData, ref mMyShapes, ref Width, ref Height, false);
                DeleteShape(OldName);
                InsertNewShape(MyPosition, NewName, mMyShapes, UserData, Width, Height);
                UserData.Free();
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Returns false when no record has this name.
        /// </summary>
        public bool RepalceExistShape(string CmbShapeName, TMyShape[] mMyShapes, TUserData mUserDataRecords, int BaseWidth, int BaseHeight)
        {
            bool Result = false;
            int MyPosition = default, MySize = default;
            if (GetExistShape(CmbShapeName, ref MyPosition, ref MySize))
            {
                // After the delete, MyPosition is where the following record starts, so the new
                // record takes the old one's place.
                DeleteShape(CmbShapeName);
                InsertNewShape(MyPosition, CmbShapeName, mMyShapes, mUserDataRecords, BaseWidth, BaseHeight);
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Builds the tag TCADLIBX.a plus everything after the first 10 bytes, then swaps it in, so
        /// the tag changes without any record being touched.
        /// </summary>
        public void ReplaceoldTagwithNewTag()
        {
            TMemoryStream FTempStream = new TMemoryStream();
            FTempStream.Position = 0;
            WriteStrBuffer(FTempStream, "TCADLIBX.a", 10);
            // The old tag is taken to be the first 10 bytes.
            LibStream.Position = 10;
            if (LibStream.Size > 10)
                FTempStream.CopyFrom(LibStream, LibStream.Size - 10);
            FTempStream.Position = 0;
            LibStream.Clear();
            LibStream.CopyFrom(FTempStream, FTempStream.Size);
            FTempStream.Free();
        }

        public void SavetoFile(string FileName)
        {
            // The tag is rewritten before saving, so a saved file starts with TCADLIBX.a.
            ReplaceoldTagwithNewTag();
            LibStream.SaveToFile(FileName);
        }

        /// <summary>
        /// Rewrites every record through RepalceExistShape so that each carries a user-data block,
        /// then stamps the current tag.
        /// </summary>
        public bool Upgradefromx6tox8(string FileName)
        {
            int i, LastIndex;
            string CmbShapeName;
            bool Result = false;
            TMyShape[] mMyShapes = null;
            TMyPoint[] mLinkPoints = null;
            int bWidth = default, bHeight = default;
            TUserData mUserDataRecords = new TUserData();
            // The count is taken once; replacing a record at its own offset keeps the record count
            // and order, so index i still names the i-th record.
            LastIndex = cmbShapesCount - 1;
            for (i = 0; i <= LastIndex; i++)
            {
                CmbShapeName = GetCmbShapesNameByID(i);
                GetCmbShape(CmbShapeName, ref mLinkPoints, ref mUserDataRecords, ref mMyShapes, ref bWidth, ref bHeight, false);

                RepalceExistShape(CmbShapeName, mMyShapes, mUserDataRecords, bWidth, bHeight);
            }
            // The tag changes only after the loop, because GetCmbShape decides from the library
            // tag whether a record has a user-data block, and the records not yet rewritten still
            // lack one.
            ReplaceoldTagwithNewTag();
            mUserDataRecords.Free();
            return Result;
        }

        public bool Upgradefromx8tox9(string FileName)
        {
            int i, LastIndex;
            string CmbShapeName;
            bool Result = false;
            TMyShape[] mMyShapes = null;
            TMyPoint[] mLinkPoints = null;
            int bWidth = default, bHeight = default;
            TUserData mUserDataRecords = new TUserData();
            LastIndex = cmbShapesCount - 1;
            for (i = 0; i <= LastIndex; i++)
            {
                CmbShapeName = GetCmbShapesNameByID(i);
                // GetCmbShapeforX8 reads the user-data block only while the library tag is still
                // TCADLIBX.8, which holds until ReplaceoldTagwithNewTag runs after the loop.
                GetCmbShapeforX8(CmbShapeName, ref mLinkPoints, ref mUserDataRecords, ref mMyShapes, ref bWidth, ref bHeight, false);

                RepalceExistShape(CmbShapeName, mMyShapes, mUserDataRecords, bWidth, bHeight);
            }
            ReplaceoldTagwithNewTag();
            mUserDataRecords.Free();
            return Result;
        }

        public bool Upgradefromx9toxa(string FileName)
        {
            int i, LastIndex;
            string CmbShapeName;
            bool Result = false;
            TMyShape[] mMyShapes = null;
            TMyPoint[] mLinkPoints = null;
            int bWidth = default, bHeight = default;
            TUserData mUserDataRecords = new TUserData();
            LastIndex = cmbShapesCount - 1;
            for (i = 0; i <= LastIndex; i++)
            {
                CmbShapeName = GetCmbShapesNameByID(i);
                // The .9 tag stays in place for the whole loop, so every record is read with its
                // user-data block.
                GetCmbShapeforX9(CmbShapeName, ref mLinkPoints, ref mUserDataRecords, ref mMyShapes, ref bWidth, ref bHeight, false);

                RepalceExistShape(CmbShapeName, mMyShapes, mUserDataRecords, bWidth, bHeight);
            }
            ReplaceoldTagwithNewTag();
            mUserDataRecords.Free();
            return Result;
        }

        /// <summary>
        /// A null name writes length 0 and no characters.
        /// </summary>
        public bool WriteCmbShapeName(string CmbShapeName, int FromPosition, ref int Count, ref int NowPosition)
        {
            LibStream.Position = FromPosition;
            byte StrLength = (byte)((CmbShapeName != null) ? CmbShapeName.Length : 0);
            LibStream.WriteBuffer(StrLength, 1);
            WriteStrBuffer(LibStream, CmbShapeName, StrLength);
            NowPosition = (int)LibStream.Position;
            Count = 1 + StrLength;
            bool Result = true;
            return Result;
        }

        /// <summary>
        /// Each insert calls this twice: once with 0 as a placeholder and once to patch in the real
        /// body size.
        /// </summary>
        public bool WriteCmbShapeSize(int ASize, int FromPosition, ref int Count, ref int NowPosition)
        {
            LibStream.Position = FromPosition;
            LibStream.WriteBuffer(ASize, 4);
            NowPosition = (int)LibStream.Position;
            Count = 4;
            bool Result = true;
            return Result;
        }

        /// <summary>
        /// Writes the current tag TCADLIBX.a at offset 0, over the first 10 bytes.
        /// </summary>
        public bool WriteLibTag(ref int Count, ref int NowPosition)
        {
            LibStream.Position = 0;
            bool Result = WriteStrBuffer(LibStream, "TCADLIBX.a", 10);
            Count = 10;
            NowPosition = (int)LibStream.Position;
            return Result;
        }

        /// <summary>
        /// Writes the shape count, then for each shape its class name padded to 16 characters and
        /// its own stream data, with coordinates made relative to the bounding box of the non-link
        /// shapes.
        /// </summary>
        public bool WriteShapes(TMyShape[] mMyShapes, int BaseWidth, int baseHeight, int FromPosition, ref int Count, ref int NowPosition)
        {
            TMyShape[] TheMyShapes = null;
            int i;
            int j;
            bool Result;
            TMyRect MyRect;
            int MyPosition, mSize, PointsCount;
            int oldmMyShapesLength;
            if (mMyShapes == null)
                oldmMyShapesLength = 0;
            else
                oldmMyShapesLength = mMyShapes.Length;
            for (i = 0; i <= oldmMyShapesLength - 1; i++)
            {
                // Link points are left out of the bounding box but are still written below, since
                // mSize counts all shapes.
                if (CompareStr(mMyShapes[i].GetType().Name, "TMyLinkPoint") != 0)
                {
                    Array.Resize(ref TheMyShapes, (TheMyShapes == null ? 0 : TheMyShapes.Length) + 1);
                    TheMyShapes[TheMyShapes.Length - 1] = mMyShapes[i];
                }
            }
            MyRect = mcad.GetShapesLTRB(TheMyShapes);

            // The BaseWidth and baseHeight parameters are replaced by the box size here; the width
            // and height in the record header come from InsertNewShape's arguments instead.
            BaseWidth = (int)(long)Math.Round((double)(MyRect.Right - MyRect.Left));
            baseHeight = (int)(long)Math.Round((double)(MyRect.Bottom - MyRect.Top));
            mSize = oldmMyShapesLength;
            LibStream.Position = FromPosition;
            LibStream.WriteBuffer(mSize, 4);
            Count = 4;
            for (i = 0; i <= mSize - 1; i++)
            {
                string MyWriteStr = CAD.Units.CAD.AppendSpace(mMyShapes[i].GetType().Name, 16);
                WriteStrBuffer(LibStream, MyWriteStr, 16);
                Count = Count + 16;
                MyPosition = (int)LibStream.Position;
                mMyShapes[i].Name = "";
                // A zero-width or zero-height box is treated as 1 so the division below stays
                // finite.
                if (BaseWidth == 0)
                    BaseWidth = 1;
                if (baseHeight == 0)
                    baseHeight = 1;
                PointsCount = mMyShapes[i].GetPointsCount();
                for (j = 0; j <= PointsCount - 1; j++)
                {
                    // Example: a box from Left 10 to Right 110 gives BaseWidth 100, so X 60 is
                    // stored as 0.5.
                    mMyShapes[i].ThePoints[j].X = (float)((double)(mMyShapes[i].ThePoints[j].X - MyRect.Left) / BaseWidth);
                    mMyShapes[i].ThePoints[j].Y = (float)((double)(mMyShapes[i].ThePoints[j].Y - MyRect.Top) / baseHeight);
                }
                mMyShapes[i].TextOutPoint.X = (float)((double)(mMyShapes[i].TextOutPoint.X - MyRect.Left) / BaseWidth);
                mMyShapes[i].TextOutPoint.Y = (float)((double)(mMyShapes[i].TextOutPoint.Y - MyRect.Top) / baseHeight);
                mMyShapes[i].SaveToStream(LibStream);
                PointsCount = mMyShapes[i].GetPointsCount();
                // Coordinates are converted back after saving so the caller's shapes keep their
                // positions; their names stay blank.
                for (j = 0; j <= PointsCount - 1; j++)
                {
                    mMyShapes[i].ThePoints[j].X = (float)((double)mMyShapes[i].ThePoints[j].X * BaseWidth + MyRect.Left);
                    mMyShapes[i].ThePoints[j].Y = (float)((double)mMyShapes[i].ThePoints[j].Y * baseHeight + MyRect.Top);
                }
                mMyShapes[i].TextOutPoint.X = (float)((double)mMyShapes[i].TextOutPoint.X * BaseWidth + MyRect.Left);
                mMyShapes[i].TextOutPoint.Y = (float)((double)mMyShapes[i].TextOutPoint.Y * baseHeight + MyRect.Top);
                // Count grows by the bytes the shape wrote itself, measured from the stream
                // position.
                Count = Count + (int)LibStream.Position - MyPosition;
            }
            NowPosition = (int)LibStream.Position;
            Result = true;
            return Result;
        }

        /// <summary>
        /// Writes each entry as a 4-byte length plus characters, for the key and then the value.
        /// The character count is capped at 255, so longer strings are cut to their first 255
        /// characters.
        /// </summary>
        public bool WriteUserDataRecords(ref TUserData mUserDataRecords, int FromPosition, ref int Count, ref int NowPosition)
        {
            int i;
            bool Result;
            int TheCount;
            LibStream.Position = FromPosition;
            int TheStrCount = mUserDataRecords.GetCount();
            LibStream.WriteBuffer(TheStrCount, 4);
            Count = 4;
            TheCount = TheStrCount - 1;
            for (i = 0; i <= TheCount; i++)
            {
                string tempStr = mUserDataRecords.GetKeyByNo(i);
                if (tempStr == null)
                    TheStrCount = 0;
                else
                    TheStrCount = Math.Min(tempStr.Length, 255);
                // Count adds each length and its 4-byte field, so it totals the block size that
                // InsertNewShape adds into the body size.
                Count = Count + TheStrCount;
                LibStream.WriteBuffer(TheStrCount, 4);
                Count = Count + 4;
                WriteStrBuffer(LibStream, mUserDataRecords.GetKeyByNo(i), (byte)TheStrCount);
                string NewUserValue = mUserDataRecords.GetValueByKey(mUserDataRecords.GetKeyByNo(i));
                if (NewUserValue == null)
                    TheStrCount = 0;
                else
                    TheStrCount = Math.Min(NewUserValue.Length, 255);
                Count = Count + TheStrCount;
                LibStream.WriteBuffer(TheStrCount, 4);
                Count = Count + 4;
                WriteStrBuffer(LibStream, mUserDataRecords.GetValueByKey(mUserDataRecords.GetKeyByNo(i)), (byte)TheStrCount);
            }
            NowPosition = (int)LibStream.Position;
            Result = true;
            return Result;
        }

        /// <summary>
        /// Writes width then height as 4-byte integers, the 8 body bytes that ReadWidthHeight reads
        /// back.
        /// </summary>
        public bool WriteWidthHeight(int BaseWidth, int baseHeight, int FromPosition, ref int Count, ref int NowPosition)
        {
            LibStream.Position = FromPosition;
            LibStream.WriteBuffer(BaseWidth, 4);
            LibStream.WriteBuffer(baseHeight, 4);
            Count = 8;
            NowPosition = (int)LibStream.Position;
            bool Result = true;
            return Result;
        }

        public void Free()
        {
            TObjectHelper.Free(this);
        }

        static TLibManager()
        {
            // Runs the CAD.Units.CAD static constructor before this class is first used; that
            // class's helpers are called from these methods.
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }
}
