/*
 * Keeps a library of named composite shapes in one memory stream: a 10-character version tag, then
 * back-to-back records, each a length-prefixed name, a 4-byte body size, and a body holding width
 * and height, key/value user data and the serialized shapes. Lookups walk the records from offset
 * 10 using the name and size readers. Edits rebuild the stream by deleting a record and inserting
 * a new one at a byte offset, with the tail copied aside and appended back. Each reader and writer
 * seeks to a FromPosition itself and reports the bytes it handled in Count and the following
 * offset in NowPosition, so calls are chained by passing NowPosition onward. ReadLibTag must run
 * before ReadUserDataRecords, because it sets the version string on the shared mcad that the
 * latter checks.
 */
namespace CAD
{
    using Elrevia.Delphi;

    [TUnitName("CAD")]
    public partial class TLibManager : System.IDisposable
    {
        /// <summary>
        /// File last loaded by LoadFromOldFile; the constructor sets it to an empty string and
        /// SavetoFile does not change it.
        /// </summary>
        internal string FLibFileName;
        public bool IsOldLib;
        /// <summary>
        /// Whole library in memory; the methods below read and write it in place and share its
        /// Position, so each reader or writer seeks before it acts.
        /// </summary>
        public Elrevia.Vcl.TMemoryStream LibStream;
        /// <summary>
        /// Scratch drawing object with no owner: it supplies CreateShapeByName, GetShapesLTRB and
        /// Zoom, and carries DiskFileVersion from ReadLibTag to ReadUserDataRecords. ReadShapes
        /// deletes all its shapes on each call.
        /// </summary>
        public TMyCAD mcad;

        /// <summary>
        /// Set by Dispose so a second call does not free the stream and mcad again.
        /// </summary>
        protected internal bool Disposed_;


        /// <summary>
        /// 估数据库有多少个图块
        /// </summary>
        internal int GetcmbShapesCount()
        {
            int result;
            int CmbShapesCount;
            int Count = 0;
            int NowPosition = 0;
            int Size;
            CmbShapesCount = 0;
            // Counts records by hopping from the end of the tag: read the name, read the 4-byte
            // size, then skip that many body bytes. An empty stream gives 0, and a stream holding
            // only the 10-byte tag also gives 0 because NowPosition starts at 10.
            if (LibStream.Size != 0)
            {
                LibStream.Position = 0;

                ReadLibTag(ref Count, ref NowPosition);
                while (NowPosition < LibStream.Size)
                {
                    ReadCmbShapeName(NowPosition, ref Count, ref NowPosition);
                    Size = ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                    // The size field counts only the body after it, so adding it to the position
                    // just past the size lands on the next record's length byte.
                    NowPosition += Size;
                    CmbShapesCount++;
                }
            }
            result = CmbShapesCount;
            return result;
        }

        /// <summary>
        /// Reads CharCount characters from the current position of Fs, one byte each, and returns
        /// them as a string; a count of 0 gives an empty string. The byte parameter caps a single
        /// read at 255 characters.
        /// </summary>
        internal string ReadStrBuffer(Elrevia.Vcl.TStream Fs, byte CharCount)
        {
            char C = default(char);
            char[] Str = new char[CharCount];
            int b;
            for (b = 0; b < CharCount; b++)
            {
                Fs.Read(ref C, 1);
                Str[b] = C;
            }
            return new string(Str);
        }

        /// <summary>
        /// Writes characters 1 to CharCount of AStr, one byte each, at the stream's current
        /// position, and always returns true. AStr must hold at least CharCount characters; with
        /// CharCount 0 nothing is written and AStr is not touched, which is how a null name is
        /// handled by WriteCmbShapeName.
        /// </summary>
        internal bool WriteStrBuffer(Elrevia.Vcl.TStream Fs, string AStr, byte CharCount)
        {
            bool result = true;
            int a;
            int b;
            int c;
            char C;
            c = 1;
            a = CharCount;
            b = c;
            // The a/b pair runs b from 1 through CharCount; the check skips the loop entirely when
            // CharCount is 0.
            if (a >= b)
            {
                a++;
                do
                {
                    C = AStr[b - 1];
                    Fs.WriteBuffer(C, 1);
                    b++;
                } while (b != a);
            }
            return result;
        }

        public TLibManager()
        {
            FLibFileName = "";
            LibStream = new Elrevia.Vcl.TMemoryStream();
            mcad = new TMyCAD(null);
            int MyRecordCount = 0, MyRecordNowPosition = 0;
            // Writing the tag here makes a new library exactly 10 bytes long, with the first
            // record to go at offset 10, where every walker starts.
            this.WriteLibTag(ref MyRecordCount, ref MyRecordNowPosition);
        }

        public virtual void Dispose()
        {
            if (Disposed_ == false)
            {
                LibStream.Free();
                mcad.Free();
                Disposed_ = true;
            }
        }

        public void AppendNewShape(string CmbShapeName, TMyShape[] mMyShapes, TUserData mUserDataRecords,
                               int BaseWidth, int BaseHeight)
        {
            // Inserting at the current stream size means InsertNewShape moves no tail, so the
            // record lands after all others.
            InsertNewShape((int)LibStream.Size, CmbShapeName, mMyShapes, mUserDataRecords, BaseWidth, BaseHeight);
        }
        /// <summary>
        /// 清空图块库
        /// </summary>
        /// <remarks>
        /// 用途： mManager.Clear；
        /// </remarks>
        public void Clear()
        {
            LibStream.Clear();
            // The stream is emptied and then re-tagged, leaving only the 10-byte header that the
            // record walkers skip over.
            LibStream.SetSize(0);
            int MyRecordCount = 0, MyRecordNowPosition = 0;
            this.WriteLibTag(ref MyRecordCount, ref MyRecordNowPosition);
        }
        /// <summary>
        /// 按名删除图块
        /// </summary>
        public void DeleteShape(string CmbShapeName)
        {
            Elrevia.Vcl.TMemoryStream FTempStream;
            int Position = 0;
            int Size = 0;
            // GetExistShape yields the record's start offset and its full length (name, size field
            // and body), so the record spans Position up to Position + Size.
            if (this.GetExistShape(CmbShapeName, ref Position, ref Size))
            {
                FTempStream = new Elrevia.Vcl.TMemoryStream();

                // The whole library is copied aside so LibStream can be cleared and rebuilt from
                // the part before the record and the part after it. Example: a record at 10 with
                // length 23 in a 60-byte stream keeps bytes 0 to 9 and then 33 to 59, leaving 37
                // bytes.
                LibStream.Position = 0;
                FTempStream.CopyFrom(this.LibStream, this.LibStream.Size);
                FTempStream.Position = 0;
                LibStream.Clear();
                LibStream.CopyFrom(FTempStream, Position);
                FTempStream.Position = Position + Size;
                // The tail copy is skipped when the deleted record was last in the stream.
                if (FTempStream.Size - (Position + Size) > 0)
                {
                    LibStream.CopyFrom(FTempStream, FTempStream.Size - (Position + Size));
                }
                FTempStream.Free();
            }
        }
        /// <summary>
        /// 取出指定名称的图块
        /// </summary>
        public bool GetCmbShape(string CmbShapeName, ref TMyPoint[] mLinkPoints, ref TUserData mUserDataRecords, ref TMyShape[] mMyShapes,
             ref int mWidth, ref int mHeight, bool IsconverttoLink = false)
        {
            bool result = false;
            int Position = 0;
            int Size = 0;
            int Count = 0;
            int Pos2;
            // Walks past the name and size field to the width and height, then reads user data
            // only when the library tag is the current one; otherwise the shapes are read straight
            // after the width and height.
            if (this.GetExistShape(CmbShapeName, ref Position, ref Size))
            {
                this.ReadCmbShapeName(Position, ref Count, ref Position);
                this.ReadCmbShapeSize(Position, ref Count, ref Position);
                this.ReadWidthHeight(Position, ref mWidth, ref mHeight, ref Count, ref Position);
                // ReadLibTag always seeks to offset 0 and leaves Position at 10, so the body
                // offset is saved here and restored in both branches.
                Pos2 = Position;
                // Besides returning the tag, this call sets mcad.DiskFileVersion, which
                // ReadUserDataRecords checks before it reads anything. When user data is skipped,
                // mUserDataRecords keeps whatever it already held.
                if (string.CompareOrdinal(this.ReadLibTag(ref Count, ref Position), "TCADLIBX.a") == 0)
                {
                    Position = Pos2;
                    this.ReadUserDataRecords(Position, ref mUserDataRecords, ref Count, ref Position);
                }
                else
                    Position = Pos2;
                // With IsconverttoLink true, link points come back as centre points in mLinkPoints
                // instead of among the shapes.
                this.ReadShapes(ref mMyShapes, ref mLinkPoints, Position, ref Count,
                    ref Position, mWidth, mHeight, IsconverttoLink);
                // True only means the name was found; the results of the readers are not checked.
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Same steps as GetCmbShape, but user data is read only when the library tag is the .8
        /// one; Upgradefromx8tox9 reads records this way before rewriting them.
        /// </summary>
        public bool GetCmbShapeforX8(string CmbShapeName, ref TMyPoint[] mLinkPoints, ref TUserData mUserDataRecords, ref TMyShape[] mMyShapes,
             ref int mWidth, ref int mHeight, bool IsconverttoLink = false)
        {
            bool result = false;
            int Position = 0;
            int Size = 0;
            int Count = 0;
            int Pos2;
            if (this.GetExistShape(CmbShapeName, ref Position, ref Size))
            {
                this.ReadCmbShapeName(Position, ref Count, ref Position);
                this.ReadCmbShapeSize(Position, ref Count, ref Position);
                this.ReadWidthHeight(Position, ref mWidth, ref mHeight, ref Count, ref Position);
                Pos2 = Position;
                if (string.CompareOrdinal(this.ReadLibTag(ref Count, ref Position), "TCADLIBX.8") == 0)
                {
                    Position = Pos2;
                    this.ReadUserDataRecords(Position, ref mUserDataRecords, ref Count, ref Position);
                }
                else
                    Position = Pos2;
                this.ReadShapes(ref mMyShapes, ref mLinkPoints, Position, ref Count,
                    ref Position, mWidth, mHeight, IsconverttoLink);
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Same steps as GetCmbShape, but user data is read only when the library tag is the .9
        /// one; Upgradefromx9toxa reads records this way before rewriting them.
        /// </summary>
        public bool GetCmbShapeforX9(string CmbShapeName, ref TMyPoint[] mLinkPoints, ref TUserData mUserDataRecords, ref TMyShape[] mMyShapes,
             ref int mWidth, ref int mHeight, bool IsconverttoLink = false)
        {
            bool result = false;
            int Position = 0;
            int Size = 0;
            int Count = 0;
            int Pos2;
            if (this.GetExistShape(CmbShapeName, ref Position, ref Size))
            {
                this.ReadCmbShapeName(Position, ref Count, ref Position);
                this.ReadCmbShapeSize(Position, ref Count, ref Position);
                this.ReadWidthHeight(Position, ref mWidth, ref mHeight, ref Count, ref Position);
                Pos2 = Position;
                if (string.CompareOrdinal(this.ReadLibTag(ref Count, ref Position), "TCADLIBX.9") == 0)
                {
                    Position = Pos2;
                    this.ReadUserDataRecords(Position, ref mUserDataRecords, ref Count, ref Position);
                }
                else
                    Position = Pos2;
                this.ReadShapes(ref mMyShapes, ref mLinkPoints, Position, ref Count,
                    ref Position, mWidth, mHeight, IsconverttoLink);
                result = true;
            }
            return result;
        }
        /// <summary>
        /// 调整得到的图块大小（轮廓大小）并把图块画到位图中
        /// </summary>
        /// <remarks>PreView</remarks>
        public void GetCmbShapeImage(string CmbShapeName, double Square, Elrevia.Vcl.TBitmap ABitmap, Elrevia.Vcl.TColor BackColor)
        {
            int i;
            int n;
            int Left;
            int Top;
            TUserData mUserDataRecords = new TUserData();
            TMyPoint[] mLinkPoints = null;
            TMyShape[] mMyShapes = null;
            int mWidth = 0;
            int mHeight = 0;

            // Conversion is off, so link points stay among the shapes; the drawing loop below
            // skips them.
            this.GetCmbShape(CmbShapeName, ref mLinkPoints, ref mUserDataRecords, ref mMyShapes, ref mWidth, ref mHeight, false);
            // Zero sizes become 1 so the zoom divisions below cannot divide by zero.
            if (mWidth == 0)
                mWidth = 1;
            if (mHeight == 0)
                mHeight = 1;
            // For positive Square this compares width with height and fits the larger one into
            // Square minus 2 pixels. Example: Square 66, width 40, height 20 gives Zoom 64 / 40 =
            // 1.6, so the block covers 64 by 32 pixels.
            if (Square / mWidth < Square / mHeight)
                mcad.Zoom = (Square - 2) / mWidth;
            else
                mcad.Zoom = (Square - 2) / mHeight;

            ABitmap.Width = (int)System.Math.Round(Square);
            ABitmap.Height = (int)System.Math.Round(Square);
            ABitmap.Canvas.Brush.Style = Elrevia.Vcl.TBrushStyle.bsSolid;
            ABitmap.Canvas.Brush.Color = BackColor;
            ABitmap.Canvas.FillRect(Elrevia.Vcl.Units.Types.Rect(0, 0, ABitmap.Width, ABitmap.Height));
            // Centres the scaled block; with the numbers above, Left is round(2 / 2) = 1 and Top
            // is round(34 / 2) = 17.
            Left = (int)System.Math.Round((Square - mWidth * mcad.Zoom) / 2);
            Top = (int)System.Math.Round((Square - mHeight * mcad.Zoom) / 2);
            if (mMyShapes == null)
                n = 0;
            else
                n = mMyShapes.Length;
            for (i = 0; i < n; i++)
            {
                if (!(mMyShapes[i] is TMyLinkPoint))
                {
                    // The pixel margins are divided by Zoom to turn them into shape units; each
                    // shape is moved, drawn on the bitmap canvas, moved back and then disposed.
                    CAD.Units.CAD.OffsetAllPoints(mMyShapes[i], Left / mcad.Zoom, Top / mcad.Zoom);
                    mMyShapes[i].Draw(ABitmap.Canvas);
                    CAD.Units.CAD.OffsetAllPoints(mMyShapes[i], -Left / mcad.Zoom, -Top / mcad.Zoom);
                    mMyShapes[i].Dispose();
                }
            }
            mUserDataRecords.Free();
        }
        /// <summary>
        /// Id -》 图块名
        /// </summary>
        public string GetCmbShapesNameByID(int Id)
        {
            string result;
            string CmbShapeName;
            int i;
            int Count = 0;
            int NowPosition = 0;
            int Size;
            result = "";
            i = 0;
            // Id is zero-based in stream order; an Id that is negative or past the last record
            // leaves the empty string. The walk goes through every record even after a match.
            if (LibStream.Size != 0)
            {
                LibStream.Position = 0;

                ReadLibTag(ref Count, ref NowPosition);
                while (NowPosition < LibStream.Size)
                {
                    CmbShapeName = ReadCmbShapeName(NowPosition, ref Count, ref NowPosition);
                    if (i == Id)
                        result = CmbShapeName;
                    Size = ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                    NowPosition += Size;
                    i++;
                }
            }
            return result;
        }
        /// <summary>
        /// 根据名称取得图块
        /// </summary>
        public bool GetExistShape(string CmbShapeName, ref int Position, ref int Size)
        {
            bool result;
            int BeforePosition;
            int Count = 0;
            int NowPosition = 0;
            int NameCount;
            // On an empty stream the result is false and Position and Size are not touched.
            if (LibStream.Size == 0)
                result = false;
            else
            {
                // -1 marks that no record was reached; a stream holding only the tag keeps it and
                // returns false with Position -1.
                BeforePosition = -1;
                result = false;
                LibStream.Position = 0;
                ReadLibTag(ref Count, ref NowPosition);
                while (NowPosition < LibStream.Size)
                {
                    BeforePosition = NowPosition;
                    // A null name is compared as the empty string; the first record with a
                    // matching name wins, so later records with the same name are never found.
                    if (string.CompareOrdinal(CmbShapeName ?? "", ReadCmbShapeName(NowPosition, ref Count, ref NowPosition)) == 0)
                    {
                        NameCount = Count;
                        Size = ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                        // Turns the body size into the whole record's length: name bytes plus body
                        // plus the 4-byte size field. Example: name "AB" with a 16-byte body gives
                        // 3 + 16 + 4 = 23.
                        Size = NameCount + Size + Count;
                        result = true;
                        break;
                    }
                    Size = ReadCmbShapeSize(NowPosition, ref Count, ref NowPosition);
                    NowPosition = NowPosition + Size;
                }
                // On a miss Position is left at the last record's start and Size at that record's
                // body size, with the result false.
                Position = BeforePosition;
                if (BeforePosition == -1)
                    result = false;
            }
            return result;
        }
        public void InsertNewShape(int FromPosition, string CmbShapeName, TMyShape[] mMyShapes, TUserData mUserDataRecords,
                               int BaseWidth, int BaseHeight)
        {
            bool HasMoved;
            Elrevia.Vcl.TMemoryStream BakStream;
            int MyRecordCount = 0;
            int MyRecordNowPosition = 0;
            int ShapeSize;
            int SizePosition;
            int WidthHeightCount = 0;
            int ShapesCount = 0;
            int UserDataCount = 0;
            BakStream = null;
            HasMoved = false;
            // When FromPosition falls inside the stream (below Size - 1), everything from it
            // onward moves to BakStream and LibStream is cut there, so the new record is written
            // at the end and the tail is put back after it. FromPosition equal to the stream size
            // is a plain append.
            if (FromPosition < LibStream.Size - 1)
            {
                HasMoved = true;
                BakStream = new Elrevia.Vcl.TMemoryStream();
                LibStream.Position = FromPosition;
                BakStream.CopyFrom(this.LibStream, this.LibStream.Size - FromPosition);
                LibStream.SetSize(FromPosition);
                LibStream.Position = 0;
            }

            WriteCmbShapeName(CmbShapeName, FromPosition, ref MyRecordCount, ref MyRecordNowPosition);

            ShapeSize = 0;
            // The size field is written as 0 first and its offset kept, because the body length is
            // known only after the shapes are serialized.
            SizePosition = MyRecordNowPosition;
            WriteCmbShapeSize(ShapeSize, MyRecordNowPosition, ref MyRecordCount, ref MyRecordNowPosition);

            WriteWidthHeight(BaseWidth, BaseHeight, MyRecordNowPosition, ref WidthHeightCount, ref MyRecordNowPosition);

            // A user data block is always written, even when empty, matching the current tag that
            // WriteLibTag and ReplaceoldTagwithNewTag write.
            WriteUserDataRecords(ref mUserDataRecords, MyRecordNowPosition, ref UserDataCount, ref MyRecordNowPosition);

            // WriteShapes clears each shape's Name and normalises then restores its points, so the
            // caller's shapes come back with blank names and possible float rounding.
            WriteShapes(mMyShapes, BaseWidth, BaseHeight, MyRecordNowPosition, ref ShapesCount, ref MyRecordNowPosition);

            LibStream.Position = SizePosition;

            // The body size is width/height plus user data plus shapes, excluding the name and the
            // size field itself. Example: no user data and no shapes gives 8 + 4 + 4 = 16.
            ShapeSize = WidthHeightCount + ShapesCount + UserDataCount;
            WriteCmbShapeSize(ShapeSize, SizePosition, ref MyRecordCount, ref MyRecordNowPosition);
            if (HasMoved == true)
            {
                // Appends the saved tail after the new record, so records that followed
                // FromPosition shift forward by the new record's length.
                LibStream.Position = LibStream.Size;
                BakStream.Position = 0;
                LibStream.CopyFrom(BakStream, 0);
            }
        }
        /// <summary>
        /// 读入旧图块库
        /// </summary>
        public bool LoadFromOldFile(string FileName)
        {
            bool result;
            // The file is loaded only when IsOLDTCADLibFile accepts it; otherwise the stream and
            // LibFileName stay as they were. The tag is not rewritten here; SavetoFile and the
            // Upgrade methods do that.
            if (CAD.Units.CAD.IsOLDTCADLibFile(FileName) == true)
            {
                this.LibStream.LoadFromFile(FileName);
                result = true;
                FLibFileName = FileName;
            }
            else
                result = false;
            return result;
        }

        public bool MoveCmbShapeBeforeByName(string thisCmbShapeName, string referCmbShapeName)
        {
            int referPosition = 0, referSize = 0;
            int thisPosition = 0, thisSize = 0;
            int dest = 0;
            int Height = 0;
            int Width = 0;
            TMyShape[] myShapes = null;
            TMyPoint[] theLinkPoints = null;

            bool result = false;


            // Moves the named record to sit just before the reference record, or to the front
            // right after the tag when referCmbShapeName is null or empty; false when either name
            // is not found.
            if (this.GetExistShape(thisCmbShapeName, ref thisPosition, ref thisSize))
            {
                if (!string.IsNullOrEmpty(referCmbShapeName))
                {
                    if (!GetExistShape(referCmbShapeName, ref referPosition, ref referSize))
                        return result;
                    // DeleteShape removes this record first, so a reference lying after it shifts
                    // back by thisSize. Example: this at 10 with length 23 and the reference at 60
                    // gives dest 37, where the reference starts after the delete.
                    if (referPosition > thisPosition)
                        dest = referPosition - thisSize;
                    else
                        dest = referPosition;
                }
                if (string.IsNullOrEmpty(referCmbShapeName))
                    dest = 10;
                TUserData mUserDataRecords = new TUserData();

                // Reading without conversion keeps link-point records in myShapes, so they are
                // inserted again with the rest.
                if (GetCmbShape(thisCmbShapeName, ref theLinkPoints, ref mUserDataRecords, ref myShapes, ref Width, ref Height, false))
                {
                    DeleteShape(thisCmbShapeName);
                    InsertNewShape(dest, thisCmbShapeName, myShapes, mUserDataRecords, Width, Height);
                    result = true;
                }
                mUserDataRecords.Free();
            }
            return result;

        }

        /// <summary>
        /// Reads a one-byte length and that many characters at FromPosition; Count is 1 plus the
        /// length, so a stored name has at most 255 characters.
        /// </summary>
        public string ReadCmbShapeName(int FromPosition, ref int Count, ref int NowPosition)
        {
            string result;
            byte CharCount = 0;

            LibStream.Position = FromPosition;
            LibStream.ReadBuffer(ref CharCount, 1);
            result = ReadStrBuffer(LibStream, CharCount);
            NowPosition = (int)LibStream.Position;
            Count = 1 + CharCount;
            return result;
        }

        /// <summary>
        /// Reads the 4-byte body size at FromPosition; Count is always 4.
        /// </summary>
        public int ReadCmbShapeSize(int FromPosition, ref int Count, ref int NowPosition)
        {
            int result;
            int tmpCmbShapeSize = 0;
            LibStream.Position = FromPosition;
            LibStream.ReadBuffer(ref tmpCmbShapeSize, 4);
            NowPosition = (int)LibStream.Position;
            Count = 4;
            result = tmpCmbShapeSize;
            return result;
        }
        /// <summary>
        /// 读取图块库的标志
        /// </summary>
        public string ReadLibTag(ref int Count, ref int NowPosition)
        {
            string result;
            string Str;
            // Always rewinds to offset 0, whatever position the caller was at, and leaves Position
            // at 10 on success; callers that are mid-record must restore their own offset.
            this.LibStream.Position = 0;

            // A stream shorter than 10 bytes yields an empty tag, Count 0 and NowPosition -1.
            if (LibStream.Size >= 10)
            {
                Str = this.ReadStrBuffer(LibStream, 10);
                Count = 10;
                NowPosition = (int)LibStream.Position;

                // Maps the tag to mcad.DiskFileVersion, which ReadUserDataRecords tests; an
                // unknown tag sets it empty, so user data is then not read.
                if (string.CompareOrdinal(Str, "TCADLIBX.a") == 0)
                    mcad.DiskFileVersion = "XP.a";
                else if (string.CompareOrdinal(Str, "TCADLIBX.9") == 0)
                    mcad.DiskFileVersion = "XP.9";
                else if (string.CompareOrdinal(Str, "TCADLIBX.8") == 0)
                    mcad.DiskFileVersion = "XP.8";
                else if (string.CompareOrdinal(Str, "TCADLIBX.7") == 0)
                    mcad.DiskFileVersion = "XP.7";
                else if (string.CompareOrdinal(Str, "TCADLIBX.6") == 0)
                    mcad.DiskFileVersion = "XP.6";
                else if (string.CompareOrdinal(Str, "TCADLIBX.3") == 0)
                    mcad.DiskFileVersion = "XP.4";
                else if (string.CompareOrdinal(Str, "TCADLIBX.2") == 0)
                    mcad.DiskFileVersion = "XP.2";
                else
                    mcad.DiskFileVersion = "";

            }
            else
            {
                Str = "";
                Count = 0;
                NowPosition = -1;
            }
            result = Str;
            return result;
        }

        /// <summary>
        /// 按新规则已经修改摸空间大小位置
        /// </summary>
        public bool ReadShapes(ref TMyShape[] mMyShapes, ref TMyPoint[] mLinkPoints, int FromPosition, ref int Count,
            ref int NowPosition, int mWidth, int mHeight, bool IsConvertoLink = false)
        {
            bool result;
            TMyShape tmpMyShape;
            int i;
            int n;
            int a;
            int mMyShapesCount = 0;
            string Str;
            int Pos2;
            int Pos3;
            // Both output arrays are replaced with new empty ones, and mcad is reset to zoom 1
            // with no shapes, so nothing from an earlier read carries over.
            mMyShapes = new TMyShape[0];
            mLinkPoints = new TMyPoint[0];
            this.LibStream.Position = FromPosition;
            LibStream.ReadBuffer(ref mMyShapesCount, 4);
            // Count starts with the 4-byte shape count, then adds 16 for each type name plus the
            // bytes LoadFromStream consumed, measured from stream positions.
            Count = 4;
            mcad.Zoom = 1;
            mcad.DeleteAllShapes();
            for (i = 0; i < mMyShapesCount; i++)
            {
                // Each shape starts with its type name in 16 characters; the trimmed name is what
                // CreateShapeByName builds from.
                Str = this.ReadStrBuffer(LibStream, 16);
                Count += 16;
                Pos2 = (int)LibStream.Position;
                // With conversion on, a link-point shape is not returned; its points are scaled
                // and only its centre is kept in mLinkPoints.
                if (IsConvertoLink && string.CompareOrdinal(Elrevia.Vcl.Units.SysUtils.Trim(Str), nameof(TMyLinkPoint)) == 0)
                {
                    tmpMyShape = mcad.CreateShapeByName(Elrevia.Vcl.Units.SysUtils.Trim(Str),
                               mcad);
                    tmpMyShape.LoadFromStream(LibStream);
                    Pos3 = (int)LibStream.Position;
                    Count = Count + Pos3 - Pos2;
                    a = tmpMyShape.GetPointsCount() - 1;
                    for (n = 0; n <= a; n++)
                    {
                        // Stored coordinates are fractions of the block size, so multiplying by
                        // mWidth and mHeight restores them. Example: X 0.25 with mWidth 40 becomes
                        // 10.
                        tmpMyShape.ThePoints[n].X = (float)((double)tmpMyShape.ThePoints[n].X * mWidth);
                        tmpMyShape.ThePoints[n].Y = (float)((double)tmpMyShape.ThePoints[n].Y * mHeight);
                    }
                    System.Array.Resize(ref mLinkPoints, mLinkPoints.Length + 1);
                    mLinkPoints[mLinkPoints.Length - 1] = tmpMyShape.GetCenterPoint();
                }
                else
                {
                    System.Array.Resize(ref mMyShapes, mMyShapes.Length + 1);
                    tmpMyShape = mcad.CreateShapeByName(Elrevia.Vcl.Units.SysUtils.Trim(Str),
                               mcad);
                    mMyShapes[mMyShapes.Length - 1] = tmpMyShape;
                    tmpMyShape.LoadFromStream(LibStream);
                    // The loaded name is cleared on each returned shape.
                    tmpMyShape.Name = "";
                    Pos3 = (int)LibStream.Position;
                    Count = Count + Pos3 - Pos2;
                    a = tmpMyShape.GetPointsCount() - 1;
                    for (n = 0; n <= a; n++)
                    {
                        tmpMyShape.ThePoints[n].X = (float)((double)tmpMyShape.ThePoints[n].X * mWidth);
                        tmpMyShape.ThePoints[n].Y = (float)((double)tmpMyShape.ThePoints[n].Y * mHeight);
                    }
                    // The text anchor is scaled like the points; the link-point branch does not do
                    // this.
                    tmpMyShape.TextOutPoint.X = (float)((double)tmpMyShape.TextOutPoint.X * mWidth);
                    tmpMyShape.TextOutPoint.Y = (float)((double)tmpMyShape.TextOutPoint.Y * mHeight);
                }
            }
            NowPosition = (int)LibStream.Position;
            result = true;
            return result;
        }
        /// <summary>
        /// 读取图块的自定义区域信息（从文件流）
        /// </summary>
        /// <remarks>取得图块的自定义区域信息</remarks>
        public bool ReadUserDataRecords(int FromPosition, ref TUserData mUserDataRecords, ref int Count, ref int NowPosition)
        {
            bool result = false;
            int Len = 0;
            string Key;
            string Value;
            int i = 0;
            int b;

            // Only the XP.8, XP.9 and XP.a versions carry a user data block; for any other version
            // nothing is read or cleared, the result is false and Count and NowPosition keep their
            // values.
            if (string.CompareOrdinal(mcad.DiskFileVersion, "XP.8") == 0 || string.CompareOrdinal(mcad.DiskFileVersion, "XP.9") == 0 || string.CompareOrdinal(mcad.DiskFileVersion, "XP.a") == 0)
            {
                // Existing records are dropped before the stored ones are added.
                mUserDataRecords.ClearAll();
                LibStream.Position = FromPosition;
                LibStream.ReadBuffer(ref i, 4);
                Count = 4;
                for (b = 0; b < i; b++)
                {
                    // Each key and value is a 4-byte length followed by its characters; the length
                    // is cast to byte for ReadStrBuffer, matching the 255 cap in
                    // WriteUserDataRecords.
                    LibStream.ReadBuffer(ref Len, 4);
                    Count += 4;
                    Key = ReadStrBuffer(this.LibStream, (byte)Len);
                    Count += Len;
                    LibStream.ReadBuffer(ref Len, 4);
                    Count += 4;
                    Value = ReadStrBuffer(this.LibStream, (byte)Len);
                    Count += Len;
                    mUserDataRecords.AddKeyandValue(Key, Value);
                }
                NowPosition = (int)LibStream.Position;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Reads two 4-byte integers, width then height, at FromPosition; Count is 8.
        /// </summary>
        public bool ReadWidthHeight(int FromPosition, ref int mWidth, ref int mHeight, ref int Count, ref int NowPosition)
        {
            bool result;
            LibStream.Position = FromPosition;
            LibStream.ReadBuffer(ref mWidth, 4);
            LibStream.ReadBuffer(ref mHeight, 4);
            Count = 8;
            NowPosition = (int)LibStream.Position;
            result = true;
            return result;
        }
        /// <summary>
        /// 改名字
        /// </summary>
        /// <remarks>改名字</remarks>
        public bool RenameCmbShapeName([System.Runtime.InteropServices.In] string OldName, [System.Runtime.InteropServices.In] string NewName)
        {
            bool result = false;
            int thisPosition = 0;
            int thisSize = 0;
            int mWidth = 0;
            int mHeight = 0;
            TMyShape[] myShapes = null;
            TMyPoint[] theLinkPoints = null;
            TUserData mUserDataRecords;
            if (this.GetExistShape(OldName, ref thisPosition, ref thisSize))
            {
                mUserDataRecords = new TUserData();
                // Conversion is off, so link points stay among the shapes and are written back
                // with them under the new name.
                this.GetCmbShape(OldName, ref theLinkPoints, ref mUserDataRecords, ref myShapes, ref mWidth, ref mHeight, false);
                this.DeleteShape(OldName);
                // Reinserting at the old start offset keeps the record's place in the order.
                // NewName is not checked against other records, so a repeated name leaves lookups
                // finding the first in stream order; a name over 255 characters is cut by the byte
                // length, for example 300 becomes 44.
                this.InsertNewShape(thisPosition, NewName, myShapes, mUserDataRecords, mWidth, mHeight);
                mUserDataRecords.Free();
                result = true;
            }
            return result;
        }
        /// <summary>
        /// 用法同AppendNewShape
        /// </summary>
        public bool RepalceExistShape(string CmbShapeName, TMyShape[] mMyShapes, TUserData mUserDataRecords,
                        int BaseWidth, int BaseHeight)
        {
            bool result = default(bool);
            int Position = 0;
            int Size = 0;
            // Only replaces: a name that is not found returns false and nothing is written. The
            // new record goes at the old start offset, keeping the order.
            if (this.GetExistShape(CmbShapeName, ref Position, ref Size))
            {
                this.DeleteShape(CmbShapeName);
                this.InsertNewShape(Position, CmbShapeName, mMyShapes, mUserDataRecords, BaseWidth, BaseHeight);
                result = true;

            }
            return result;


        }
        /// <summary>
        /// 替换文件流中图库的版本号
        /// </summary>
        public void ReplaceoldTagwithNewTag()
        {
            Elrevia.Vcl.TMemoryStream pStream = new Elrevia.Vcl.TMemoryStream();

            pStream.Position = 0;

            // Builds a copy that starts with the current tag followed by every byte after offset
            // 10, so the first 10 bytes are taken to be the old tag. A stream of 10 bytes or fewer
            // ends up as the tag alone.
            this.WriteStrBuffer(pStream, "TCADLIBX.a", 10);
            this.LibStream.Position = 10;
            if (this.LibStream.Size > 10)
                pStream.CopyFrom(this.LibStream, this.LibStream.Size - 10);
            pStream.Position = 0;
            // LibStream is then emptied and refilled from the copy.
            this.LibStream.Clear();
            this.LibStream.CopyFrom(pStream, pStream.Size);
            pStream.Free();
        }
        /// <summary>
        /// 不同点：所有保存操作（保存图块库，保存图纸，保存打开的图块库，等操作中的实行最后一步替换文件版本号）
        /// </summary>
        /// <remarks>保存与打开不同之处</remarks>
        public void SavetoFile(string FileName)
        {
            // The tag is stamped before writing, so a saved file carries the current tag whatever
            // was loaded; LibFileName is not updated.
            this.ReplaceoldTagwithNewTag();
            this.LibStream.SaveToFile(FileName);
        }
        /// <summary>
        /// x6->x8
        /// </summary>
        public bool Upgradefromx6tox8(string FileName)
        {
            int a;
            int b;
            string CmbShapeName;
            bool result = false;
            TUserData mUserDataRecords;
            TMyShape[] mMyShapes = null;
            int mWidth = 0;
            int mHeight = 0;
            TMyPoint[] mLinkPoints = null;
            // One user data object serves all records; GetCmbShape leaves it untouched while the
            // tag is not the current one, so for these records it stays empty.
            mUserDataRecords = new TUserData();
            int c = 0;
            // Each record is read by index in the old layout and rewritten by RepalceExistShape in
            // the current layout. Replacement reuses the record's start offset, so the index order
            // stays stable while the loop runs, and the count is taken once before it.
            a = this.cmbShapesCount - 1;
            b = c;
            if (a >= b)
            {
                a++;
                do
                {
                    CmbShapeName = this.GetCmbShapesNameByID(b);
                    this.GetCmbShape(CmbShapeName, ref mLinkPoints, ref mUserDataRecords, ref mMyShapes, ref mWidth, ref mHeight, false);
                    this.RepalceExistShape(CmbShapeName, mMyShapes, mUserDataRecords, mWidth, mHeight);
                    b++;
                } while (b != a);

            }
            // The tag is replaced only after the loop: GetCmbShape chooses whether to read user
            // data from the tag, so the old tag must stay while old records are read.
            this.ReplaceoldTagwithNewTag();
            mUserDataRecords.Free();
            return result;
        }
        public bool Upgradefromx8tox9(string FileName)
        {
            int a;
            int b;
            string CmbShapeName;
            bool result = false;
            TUserData mUserDataRecords;
            TMyShape[] mMyShapes = null;
            int mWidth = 0;
            int mHeight = 0;
            TMyPoint[] mLinkPoints = null;
            mUserDataRecords = new TUserData();
            int c = 0;
            a = this.cmbShapesCount - 1;
            b = c;
            if (a >= b)
            {
                a++;
                do
                {
                    CmbShapeName = this.GetCmbShapesNameByID(b);
                    // While the tag is still the .8 one, user data is read, and
                    // ReadUserDataRecords clears the shared object before filling it, so each
                    // record gets only its own data.
                    this.GetCmbShapeforX8(CmbShapeName, ref mLinkPoints, ref mUserDataRecords, ref mMyShapes, ref mWidth, ref mHeight, false);
                    this.RepalceExistShape(CmbShapeName, mMyShapes, mUserDataRecords, mWidth, mHeight);
                    b++;
                } while (b != a);

            }
            // Stamping the current tag comes last, after every record has been read under the .8
            // tag.
            this.ReplaceoldTagwithNewTag();
            mUserDataRecords.Free();
            return result;
        }
        public bool Upgradefromx9toxa(string FileName)
        {
            int a;
            int b;
            string CmbShapeName;
            bool result = false;
            TUserData mUserDataRecords;
            TMyShape[] mMyShapes = null;
            int mWidth = 0;
            int mHeight = 0;
            TMyPoint[] mLinkPoints = null;
            mUserDataRecords = new TUserData();
            int c = 0;
            a = this.cmbShapesCount - 1;
            b = c;
            if (a >= b)
            {
                a++;
                do
                {
                    CmbShapeName = this.GetCmbShapesNameByID(b);
                    // While the tag is still the .9 one, user data is read and cleared per record,
                    // as in the .8 upgrade.
                    this.GetCmbShapeforX9(CmbShapeName, ref mLinkPoints, ref mUserDataRecords, ref mMyShapes, ref mWidth, ref mHeight, false);
                    this.RepalceExistShape(CmbShapeName, mMyShapes, mUserDataRecords, mWidth, mHeight);
                    b++;
                } while (b != a);

            }
            // Stamping the current tag comes last, after every record has been read under the .9
            // tag.
            this.ReplaceoldTagwithNewTag();


            mUserDataRecords.Free();
            return result;
        }

        public bool WriteCmbShapeName(string CmbShapeName, int FromPosition, ref int Count, ref int NowPosition)
        {
            bool result;
            byte CharCount;
            LibStream.Position = FromPosition;
            // A null name is stored as length 0 with no characters; Count is 1 plus the length
            // byte's value.
            CharCount = (byte)(CmbShapeName == null ? 0 : CmbShapeName.Length);
            LibStream.WriteBuffer(CharCount, 1);
            WriteStrBuffer(LibStream, CmbShapeName, CharCount);
            NowPosition = (int)LibStream.Position;
            Count = 1 + CharCount;
            result = true;
            return result;
        }

        public bool WriteCmbShapeSize(int ASize, int FromPosition, ref int Count, ref int NowPosition)
        {
            bool result = false;
            LibStream.Position = FromPosition;
            // Writes 4 bytes at FromPosition; InsertNewShape calls it twice, first with a 0
            // placeholder and then with the real body size.
            LibStream.WriteBuffer(ASize, 4);
            NowPosition = (int)LibStream.Position;
            Count = 4;
            result = true;
            return result;
        }

        public bool WriteLibTag(ref int Count, ref int NowPosition)
        {
            bool result = false;

            // Writes the current tag over the first 10 bytes; the result is WriteStrBuffer's,
            // which is always true.
            LibStream.Position = 0;
            result = WriteStrBuffer(LibStream, "TCADLIBX.a", 10);
            Count = 10;
            NowPosition = (int)LibStream.Position;

            return result;
        }

        /// <summary>
        /// 成功？true:false
        /// </summary>
        /// <param name="mMyShapes">TMyShape的动态数组</param>
        /// <param name="BaseWidth">取出来用的</param>
        /// <param name="baseHeight">取出来用的</param>
        /// <param name="FromPosition">MyRecordNowPosition</param>
        /// <param name="Count">MyRecordCount</param>
        /// <param name="NowPosition">MyRecordNowPosition</param>
        public bool WriteShapes(TMyShape[] mMyShapes, int BaseWidth, int baseHeight, int FromPosition, ref int Count,
            ref int NowPosition)
        {
            bool result = false;
            int i;
            int j;
            int n;
            int ShapeCount;
            int mMyShapesCount;
            int StartPosition;
            int EndPosition;
            TMyRect AreaLTRB;
            TMyShape[] TempMyShapes = null;
            if (mMyShapes == null)
                ShapeCount = 0;
            else
                ShapeCount = mMyShapes.Length;
            // Link points are left out of the bounding box; TempMyShapes stays null when every
            // shape is a link point or the array is empty.
            for (i = 0; i < ShapeCount; i++)
            {
                if (string.CompareOrdinal(mMyShapes[i].GetType().Name, nameof(TMyLinkPoint)) != 0)
                {
                    System.Array.Resize(ref TempMyShapes, TempMyShapes == null ? 1 : TempMyShapes.Length + 1);
                    TempMyShapes[TempMyShapes.Length - 1] = mMyShapes[i];
                }
            }
            AreaLTRB = mcad.GetShapesLTRB(TempMyShapes);
            // The incoming BaseWidth and baseHeight are replaced by the rounded size of this box,
            // so the divisions below use the box size, while the width/height header holds the
            // values InsertNewShape was given.
            BaseWidth = (int)System.Math.Round((double)(AreaLTRB.Right - AreaLTRB.Left));
            baseHeight = (int)System.Math.Round((double)(AreaLTRB.Bottom - AreaLTRB.Top));
            mMyShapesCount = ShapeCount;
            LibStream.Position = FromPosition;
            // The count written includes link points: every shape is stored, and only the box
            // leaves them out.
            LibStream.WriteBuffer(mMyShapesCount, 4);
            Count = 4;
            for (i = 0; i < mMyShapesCount; i++)
            {
                // Each shape's class name goes through AppendSpace with 16 and is written as 16
                // characters, which ReadShapes trims back.
                WriteStrBuffer(LibStream, CAD.Units.CAD.AppendSpace(mMyShapes[i].GetType().Name, 16), 16);
                Count += 16;
                StartPosition = (int)LibStream.Position;
                mMyShapes[i].Name = "";
                // A flat or empty box gives 0; 1 is used instead so the divisions stay defined.
                if (BaseWidth == 0)
                    BaseWidth = 1;
                if (baseHeight == 0)
                    baseHeight = 1;
                n = mMyShapes[i].GetPointsCount() - 1;
                for (j = 0; j <= n; j++)
                {
                    // Points are stored relative to the box's top-left corner, divided by its
                    // size. Example: box Left 100 and width 50 turn X 125 into 0.5.
                    mMyShapes[i].ThePoints[j].X = (float)((double)(mMyShapes[i].ThePoints[j].X - AreaLTRB.Left) / BaseWidth);
                    mMyShapes[i].ThePoints[j].Y = (float)((double)(mMyShapes[i].ThePoints[j].Y - AreaLTRB.Top) / baseHeight);
                }
                mMyShapes[i].TextOutPoint.X = (float)((double)(mMyShapes[i].TextOutPoint.X - AreaLTRB.Left) / BaseWidth);
                mMyShapes[i].TextOutPoint.Y = (float)((double)(mMyShapes[i].TextOutPoint.Y - AreaLTRB.Top) / baseHeight);
                mMyShapes[i].SaveToStream(LibStream);
                n = mMyShapes[i].GetPointsCount() - 1;
                for (j = 0; j <= n; j++)
                {
                    // After saving, the same transform is undone so the caller's shapes keep their
                    // coordinates, apart from float rounding; the cleared Name is not restored.
                    mMyShapes[i].ThePoints[j].X = (float)((double)mMyShapes[i].ThePoints[j].X * BaseWidth + AreaLTRB.Left);
                    mMyShapes[i].ThePoints[j].Y = (float)((double)mMyShapes[i].ThePoints[j].Y * baseHeight + AreaLTRB.Top);
                }
                mMyShapes[i].TextOutPoint.X = (float)((double)mMyShapes[i].TextOutPoint.X * BaseWidth + AreaLTRB.Left);
                mMyShapes[i].TextOutPoint.Y = (float)((double)mMyShapes[i].TextOutPoint.Y * baseHeight + AreaLTRB.Top);
                EndPosition = (int)LibStream.Position;
                // Count adds the 16-byte type name and the bytes SaveToStream wrote.
                Count = Count + EndPosition - StartPosition;
            }
            NowPosition = (int)LibStream.Position;
            result = true;
            return result;
        }
        /// <summary>
        /// 保存图块的自定义区域信息
        /// </summary>
        public bool WriteUserDataRecords(ref TUserData mUserDataRecords,
            int FromPosition, ref int Count, ref int NowPosition)
        {
            LibStream.Position = FromPosition;
            int i;
            int Len;
            int Records;
            int b;
            string Key;
            string Value;
            // Writes a 4-byte record count, then for each record a 4-byte key length, the key, a
            // 4-byte value length and the value.
            Records = mUserDataRecords.GetCount();
            LibStream.WriteBuffer(Records, 4);
            Count = 4;
            bool result;
            for (b = 0; b < Records; b++)
            {
                Key = mUserDataRecords.GetKeyByNo(b);
                // Lengths are capped at 255 because ReadStrBuffer takes the length as a byte; a
                // longer key or value is stored cut to its first 255 characters.
                Len = Key == null ? 0 : System.Math.Min(Key.Length, 255);
                Count = Count + Len;
                LibStream.WriteBuffer(Len, 4);
                Count += 4;
                WriteStrBuffer(LibStream, mUserDataRecords.GetKeyByNo(b), (byte)Len);
                Value = mUserDataRecords.GetValueByKey(mUserDataRecords.GetKeyByNo(b));
                Len = Value == null ? 0 : System.Math.Min(Value.Length, 255);
                Count = Count + Len;
                LibStream.WriteBuffer(Len, 4);
                Count += 4;
                WriteStrBuffer(LibStream, mUserDataRecords.GetValueByKey(mUserDataRecords.GetKeyByNo(b)), (byte)Len);
            }
            NowPosition = (int)LibStream.Position;
            result = true;
            return result;
        }

        /// <summary>
        /// Writes width then height as 4-byte integers; Count is 8.
        /// </summary>
        public bool WriteWidthHeight(int BaseWidth, int baseHeight, int FromPosition, ref int Count, ref int NowPosition)
        {
            bool result;
            LibStream.Position = FromPosition;
            LibStream.WriteBuffer(BaseWidth, 4);
            LibStream.WriteBuffer(baseHeight, 4);
            Count = 8;
            NowPosition = (int)LibStream.Position;
            result = true;
            return result;
        }
        [System.ComponentModel.Browsable(true)]
        public int cmbShapesCount
        {
            // Walks the whole stream on each read; the Upgrade methods read it once before their
            // loops.
            get { return GetcmbShapesCount(); }
        }
        [System.ComponentModel.Browsable(true)]
        public string LibFileName
        {
            get { return FLibFileName; }
        }

        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        /// <summary>
        /// These static members take a LibManagerFactory, cast it to ClassReference and pass it on
        /// to the matching TObjectHelper method.
        /// </summary>
        [TMethod(4u)]
        public static string ClassName(LibManagerFactory Self)
        {
            return TObjectHelper.ClassName((ClassReference)Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(LibManagerFactory Self, [System.Runtime.InteropServices.In] string Name)
        {
            return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(ClassReference))]
        public static ClassReference ClassParent(LibManagerFactory Self)
        {
            return TObjectHelper.ClassParent((ClassReference)Self);
        }

        [TMethod(4u)]
        public static global::System.Type ClassInfo(LibManagerFactory Self)
        {
            return TObjectHelper.ClassInfo((ClassReference)Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(LibManagerFactory Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
        }

        [TMethod(4u)]
        public static global::System.Reflection.MemberInfo MethodAddress(LibManagerFactory Self, [System.Runtime.InteropServices.In] string AName)
        {
            return TObjectHelper.MethodAddress((ClassReference)Self, AName);
        }

        [TMethod(4u)]
        public static string MethodName(LibManagerFactory Self, global::System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName((ClassReference)Self, ACode);
        }

        public object FieldAddress([System.Runtime.InteropServices.In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        static TLibManager()
        {
            // Makes sure the class constructor of CAD.Units.CAD has run before this type is used.
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CAD.Units.CAD).TypeHandle);
        }
    }
}
