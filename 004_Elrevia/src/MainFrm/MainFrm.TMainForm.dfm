object MainForm: TMainForm
  Left = 40
  Top = 30
  Width = 1024
  Height = 740
  Caption = 'Ixrolor 1.0'
  Position = poScreenCenter
  OnActivate = FormActivate
  OnCloseQuery = FormCloseQuery
  OnDestroy = FormDestroy
  OnResize = FormResize
  OnShow = FormShow
  object ActionMainMenuBar1: TActionMainMenuBar
    Align = alTop
    ActionManager = ActionManager1
  end
  object ActionToolBar1: TActionToolBar
    Align = alTop
    ActionManager = ActionManager1
  end
  object Panel1: TPanel
    Align = alTop
    Height = 30
    object sbSelecting: TSpeedButton
      Left = 2
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Select'
      GroupIndex = 1
      Down = True
      OnClick = sbSelectingClick
    end
    object sbRotateSelecting: TSpeedButton
      Left = 42
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Rotate'
      GroupIndex = 1
      OnClick = sbRotateSelectingClick
    end
    object sbLine: TSpeedButton
      Left = 82
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Line'
      GroupIndex = 1
      OnClick = sbLineClick
    end
    object sbLinkLine: TSpeedButton
      Left = 122
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Link'
      GroupIndex = 1
      OnClick = sbLinkLineClick
    end
    object sbRuleLine: TSpeedButton
      Left = 162
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Rule'
      GroupIndex = 1
      OnClick = sbRuleLineClick
    end
    object sbPolyLine: TSpeedButton
      Left = 202
      Top = 3
      Width = 40
      Height = 24
      Caption = 'PLine'
      GroupIndex = 1
      OnClick = sbPolyLineClick
    end
    object sbPolygon: TSpeedButton
      Left = 242
      Top = 3
      Width = 40
      Height = 24
      Caption = 'PGon'
      GroupIndex = 1
      OnClick = sbPolygonClick
    end
    object sbAddAPoint: TSpeedButton
      Left = 282
      Top = 3
      Width = 40
      Height = 24
      Caption = '+Pt'
      GroupIndex = 1
      OnClick = sbAddAPointClick
    end
    object sbRemoveAPoint: TSpeedButton
      Left = 322
      Top = 3
      Width = 40
      Height = 24
      Caption = '-Pt'
      GroupIndex = 1
      OnClick = sbRemoveAPointClick
    end
    object sbRectangle: TSpeedButton
      Left = 362
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Rect'
      GroupIndex = 1
      OnClick = sbRectangleClick
    end
    object sbEllipse: TSpeedButton
      Left = 402
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Ellip'
      GroupIndex = 1
      OnClick = sbEllipseClick
    end
    object sbElliArc: TSpeedButton
      Left = 442
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Arc'
      GroupIndex = 1
      OnClick = sbElliArcClick
    end
    object sbPolyBezier: TSpeedButton
      Left = 482
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Bezier'
      GroupIndex = 1
      OnClick = sbPolyBezierClick
    end
    object sbText: TSpeedButton
      Left = 522
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Text'
      GroupIndex = 1
      OnClick = sbTextClick
    end
    object sbImage: TSpeedButton
      Left = 562
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Image'
      GroupIndex = 1
      OnClick = sbImageClick
    end
    object sbLinkPoint: TSpeedButton
      Left = 602
      Top = 3
      Width = 40
      Height = 24
      Caption = 'LinkPt'
      GroupIndex = 1
      OnClick = sbLinkPointClick
    end
    object sbZoomIn: TSpeedButton
      Left = 642
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Zoom+'
      GroupIndex = 1
    end
    object sbZoomOut: TSpeedButton
      Left = 682
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Zoom-'
      GroupIndex = 1
    end
    object cbZoom: TComboBox
      Left = 728
      Top = 4
      Width = 80
      Style = csDropDown
      Items.Strings = (
        '50%'
        '75%'
        '100%'
        '110%'
        '130%'
        '200%'
        '400%'
        '800%')
      ItemIndex = 2
      OnChange = cbZoomChange
    end
    object sbDrag: TSpeedButton
      Left = 816
      Top = 3
      Width = 40
      Height = 24
      Caption = 'DXF'
      OnClick = sbDragClick
    end
    object sbOrder: TSpeedButton
      Left = 856
      Top = 3
      Width = 40
      Height = 24
      Caption = 'Order'
      OnClick = sbOrderClick
    end
    object sbAbout: TSpeedButton
      Left = 896
      Top = 3
      Width = 40
      Height = 24
      Caption = 'About'
      OnClick = sbAboutClick
    end
  end
  object StatusBar1: TStatusBar
    Align = alBottom
    Height = 22
    object lblLabelXY: TLabel
      Left = 8
      Top = 4
      Caption = ''
    end
    object lblLabelValue: TLabel
      Left = 200
      Top = 4
      Caption = ''
    end
  end
  object pcWindows: TPageControl
    Align = alRight
    Width = 250
    ActivePage = tsInspector
    object tsInspector: TTabSheet
      Caption = 'Inspector'
      object GroupBox1: TGroupBox
        Left = 0
        Top = 0
        Width = 240
        Height = 134
        Caption = 'Pen and brush'
        object lblPenStyle: TLabel
          Left = 8
          Top = 20
          Caption = 'Pen style'
        end
        object cbPenStyle: TComboBox
          Left = 90
          Top = 16
          Width = 140
          Style = csDropDownList
          Items.Strings = (
            'Solid'
            'Dash'
            'Dot'
            'DashDot'
            'DashDotDot'
            'Clear'
            'InsideFrame')
          OnChange = cbPenStyleChange
        end
        object lblPenColor: TLabel
          Left = 8
          Top = 42
          Caption = 'Pen color'
        end
        object clrPenColor: TColorBox
          Left = 90
          Top = 38
          Width = 140
          OnChange = clrPenColorChange
        end
        object lblPenWidth: TLabel
          Left = 8
          Top = 64
          Caption = 'Pen width'
        end
        object sePenWidth: TSpinEdit
          Left = 90
          Top = 60
          Width = 60
          MinValue = 1
          MaxValue = 100
          OnChange = sePenWidthChange
        end
        object lblBrushStyle: TLabel
          Left = 8
          Top = 86
          Caption = 'Brush style'
        end
        object cbBrushStyle: TComboBox
          Left = 90
          Top = 82
          Width = 140
          Style = csDropDownList
          Items.Strings = (
            'Solid'
            'Clear'
            'Horizontal'
            'Vertical'
            'FDiagonal'
            'BDiagonal'
            'Cross'
            'DiagCross')
          OnChange = cbBrushStyleChange
        end
        object lblBrushColor: TLabel
          Left = 8
          Top = 110
          Caption = 'Brush color'
        end
        object clrBrushColor: TColorBox
          Left = 90
          Top = 106
          Width = 140
          OnChange = clrBrushColorChange
        end
      end
      object gbShare: TGroupBox
        Left = 0
        Top = 134
        Width = 240
        Height = 82
        Caption = 'Shape'
        object lblAngle: TLabel
          Left = 8
          Top = 20
          Caption = 'Angle'
        end
        object edtAngle: TEdit
          Left = 50
          Top = 16
          Width = 60
          OnKeyDown = edtAngleKeyDown
        end
        object lblInfo: TLabel
          Left = 120
          Top = 20
          Caption = 'Info'
        end
        object edtInfo: TEdit
          Left = 150
          Top = 16
          Width = 84
          OnKeyDown = edtInfoKeyDown
        end
        object cbLock: TCheckBox
          Left = 8
          Top = 40
          Width = 80
          Caption = 'Locked'
          OnClick = cbLockClick
        end
        object cbFlipHorizontal: TCheckBox
          Left = 8
          Top = 60
          Width = 110
          Caption = 'Flip horizontal'
          OnClick = cbFlipHorizontalClick
        end
        object cbFlipVertical: TCheckBox
          Left = 120
          Top = 60
          Width = 110
          Caption = 'Flip vertical'
          OnClick = cbFlipVerticalClick
        end
      end
      object gbLine: TGroupBox
        Left = 0
        Top = 216
        Width = 240
        Height = 120
        Caption = 'Line'
        object lblArrowAngle: TLabel
          Left = 8
          Top = 20
          Caption = 'Arrow angle'
        end
        object edtArrowAngle: TEdit
          Left = 100
          Top = 16
          Width = 60
          OnKeyDown = edtArrowAngleKeyDown
        end
        object lblArrowLength: TLabel
          Left = 8
          Top = 44
          Caption = 'Arrow length'
        end
        object edtArrowLength: TEdit
          Left = 100
          Top = 40
          Width = 60
          OnKeyDown = edtArrowLengthKeyDown
        end
        object lblArrowOffset: TLabel
          Left = 8
          Top = 68
          Caption = 'Arrow offset'
        end
        object edtArrowOffset: TEdit
          Left = 100
          Top = 64
          Width = 60
          OnKeyDown = edtArrowOffsetKeyDown
        end
        object lblArrowStyle: TLabel
          Left = 8
          Top = 92
          Caption = 'Arrow style'
        end
        object cbArrowStyle: TComboBox
          Left = 100
          Top = 88
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'None'
            'Left'
            'Right'
            'Double')
          OnChange = cbArrowStyleChange
        end
      end
      object gbElliArc: TGroupBox
        Left = 0
        Top = 216
        Width = 240
        Height = 72
        Caption = 'Elliptic arc'
        object lblArcMode: TLabel
          Left = 8
          Top = 20
          Caption = 'Arc mode'
        end
        object cbArcMode: TComboBox
          Left = 100
          Top = 16
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'Circle'
            'Ellipse')
          OnChange = cbArcModeChange
        end
        object lblArcStyle: TLabel
          Left = 8
          Top = 44
          Caption = 'Arc style'
        end
        object cbArcStyle: TComboBox
          Left = 100
          Top = 40
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'Arc'
            'Chord'
            'Sector')
          OnChange = cbArcStyleChange
        end
      end
      object gbText: TGroupBox
        Left = 0
        Top = 216
        Width = 240
        Height = 230
        Caption = 'Text'
        object cbIsBorder: TCheckBox
          Left = 8
          Top = 18
          Width = 70
          Caption = 'Border'
          OnClick = cbIsBorderClick
        end
        object cbIsSolid: TCheckBox
          Left = 80
          Top = 18
          Width = 70
          Caption = 'Solid'
          OnClick = cbIsSolidClick
        end
        object cbWordWrap: TCheckBox
          Left = 150
          Top = 18
          Width = 84
          Caption = 'Word wrap'
          OnClick = cbWordWrapClick
        end
        object lblHAlignment: TLabel
          Left = 8
          Top = 44
          Caption = 'Horizontal'
        end
        object cbHAlignment: TComboBox
          Left = 100
          Top = 40
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'Left'
            'Right'
            'Center')
          OnChange = cbHAlignmentChange
        end
        object lblVAlignment: TLabel
          Left = 8
          Top = 68
          Caption = 'Vertical'
        end
        object cbVAlignment: TComboBox
          Left = 100
          Top = 64
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'Top'
            'Middle'
            'Bottom')
          OnChange = cbVAlignmentChange
        end
        object lblLines: TLabel
          Left = 8
          Top = 92
          Caption = 'Lines (Enter applies)'
        end
        object Memo1: TMemo
          Left = 8
          Top = 108
          Width = 224
          Height = 114
          OnKeyDown = Memo1KeyDown
        end
      end
      object gbImage: TGroupBox
        Left = 0
        Top = 216
        Width = 240
        Height = 130
        Caption = 'Image'
        object cbGrayscale: TCheckBox
          Left = 8
          Top = 18
          Width = 80
          Caption = 'Grayscale'
          OnClick = cbGrayscaleClick
        end
        object cbBorder: TCheckBox
          Left = 90
          Top = 18
          Width = 70
          Caption = 'Border'
          OnClick = cbBorderClick
        end
        object cbTransparent: TCheckBox
          Left = 160
          Top = 18
          Width = 76
          Caption = 'Transparent'
          OnClick = cbTransparentClick
        end
        object lblBrightness: TLabel
          Left = 8
          Top = 46
          Caption = 'Brightness'
        end
        object seBrightness: TSpinEdit
          Left = 100
          Top = 42
          Width = 70
          MinValue = -255
          MaxValue = 255
          OnChange = seBrightnessChange
        end
        object lblContrast: TLabel
          Left = 8
          Top = 72
          Caption = 'Contrast'
        end
        object seContrast: TSpinEdit
          Left = 100
          Top = 68
          Width = 70
          MinValue = -255
          MaxValue = 255
          OnChange = seContrastChange
        end
        object sbLoad: TSpeedButton
          Left = 8
          Top = 98
          Width = 90
          Height = 24
          Caption = 'Load picture'
          OnClick = sbLoadClick
        end
      end
      object gbRectangle: TGroupBox
        Left = 0
        Top = 446
        Width = 240
        Height = 96
        Caption = 'Gradient'
        object lblColorBegin: TLabel
          Left = 8
          Top = 20
          Caption = 'Begin color'
        end
        object clrColorBegin: TColorBox
          Left = 100
          Top = 16
          Width = 130
          OnChange = clrColorBeginChange
        end
        object lblColorEnd: TLabel
          Left = 8
          Top = 44
          Caption = 'End color'
        end
        object clrColorEnd: TColorBox
          Left = 100
          Top = 40
          Width = 130
          OnChange = clrColorEndChange
        end
        object lblGradient: TLabel
          Left = 8
          Top = 68
          Caption = 'Gradient'
        end
        object cbGradient: TComboBox
          Left = 100
          Top = 64
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'RadialC'
            'RadialT'
            'RadialB'
            'RadialL'
            'RadialR'
            'RadialTL'
            'RadialTR'
            'RadialBL'
            'RadialBR'
            'LinearH'
            'LinearV'
            'ReflectedH'
            'ReflectedV'
            'DiagonalLF'
            'DiagonalLB'
            'DiagonalRF'
            'DiagonalRB'
            'ArrowL'
            'ArrowR'
            'ArrowU'
            'ArrowD'
            'Diamond'
            'Butterfly'
            'None')
          OnChange = cbGradientChange
        end
      end
    end
    object tsLibrary: TTabSheet
      Caption = 'Library'
      object pcLibrary: TPageControl
        Align = alClient
        PopupMenu = PopupMenu1
      end
    end
    object tsLayer: TTabSheet
      Caption = 'Layer'
      object Panel2: TPanel
        Align = alTop
        Height = 30
        object sbNewLayer: TSpeedButton
          Left = 2
          Top = 3
          Width = 56
          Height = 24
          Caption = 'New'
          OnClick = sbNewLayerClick
        end
        object sbDeleteLayer: TSpeedButton
          Left = 60
          Top = 3
          Width = 56
          Height = 24
          Caption = 'Delete'
          OnClick = sbDeleteLayerClick
        end
        object sbShowHide: TSpeedButton
          Left = 118
          Top = 3
          Width = 56
          Height = 24
          Caption = 'Show'
          OnClick = sbShowHideClick
        end
        object sbRefreshLayer: TSpeedButton
          Left = 176
          Top = 3
          Width = 56
          Height = 24
          Caption = 'Refresh'
          OnClick = sbRefreshLayerClick
        end
      end
      object tvLayer: TTreeView
        Align = alClient
        Images = ImageList2
        OnEdited = tvLayerEdited
        OnAdvancedCustomDrawItem = tvLayerAdvancedCustomDrawItem
      end
    end
  end
  object Splitter1: TSplitter
    Align = alRight
    Width = 4
    OnMoved = Splitter1Moved
  end
  object ScrollBox1: TScrollBox
    Align = alClient
    Color = clGray
    object MyCAD1: DrawingCanvas
      Left = 0
      Top = 0
      Width = 794
      Height = 1123
      ShapeTool = SpSelecting
      LabelXY = lblLabelXY
      LabelValue = lblLabelValue
      OnClick = MyCAD1Click
      OnMouseDown = MyCAD1MouseDown
      OnMouseMove = MyCAD1MouseMove
      OnMouseUp = MyCAD1MouseUp
      OnDragDrop = MyCAD1DragDrop
      OnDragOver = MyCAD1DragOver
      OnShapeAdded = MyCAD1ShapeAdded
      OnShapeSelected = MyCAD1ShapeSelected
      OnActionToolToSelecting = MyCAD1ActionToolToSelecting
    end
  end
  object ImageList1: TImageList
  end
  object ImageList2: TImageList
  end
  object ImageList3: TImageList
  end
  object OpenPictureDialog1: TOpenPictureDialog
  end
  object PopupMenu1: TPopupMenu
    object miClose: TMenuItem
      Caption = 'Close'
      OnClick = miCloseClick
    end
  end
  object ActionManager1: TActionManager
    ActionBars = <
      item
        Items = <
          item
            Items = <
              item
                Action = FileNew
              end
              item
                Action = FileOpen
              end
              item
                Action = FileSaveAs
              end
              item
                Action = FileLoadBlock
              end
              item
                Action = FileOpenLib
              end
              item
                Action = FileImportDxf
              end
              item
                Action = FileExportBitmap
              end
              item
                Action = FileExportJpeg
              end
              item
                Action = FileExportWmf
              end
              item
                Action = FileExportDxf
              end
              item
                Action = FilePageSetup
              end
              item
                Action = FilePrintSetup
              end
              item
                Action = FilePrint
              end
              item
                Action = FileExit
              end>
            Caption = '&File'
          end
          item
            Items = <
              item
                Action = EditUndo
              end
              item
                Action = EditCut
              end
              item
                Action = EditCopy
              end
              item
                Action = EditPaste
              end
              item
                Action = EditDelete
              end
              item
                Action = EditGroup
              end
              item
                Action = EditUngroup
              end
              item
                Action = EditBringToFront
              end
              item
                Action = EditSendToBack
              end
              item
                Action = EditBringToFrontByStep
              end
              item
                Action = EditSendToBackByStep
              end
              item
                Action = EditFlipHorizontal
              end
              item
                Action = EditFlipVertical
              end
              item
                Action = EditLock
              end
              item
                Action = EditUnlock
              end>
            Caption = '&Edit'
          end
          item
            Items = <
              item
                Action = SelectShape
              end
              item
                Action = SelectMoreShapes
              end
              item
                Action = SelectAllShapes
              end
              item
                Action = DeselectShape
              end>
            Caption = '&Select'
          end
          item
            Items = <
              item
                Action = Line
              end
              item
                Action = LineLinkLine
              end
              item
                Action = RuleLine
              end
              item
                Action = PolyLine
              end
              item
                Action = Polygon
              end
              item
                Action = Rectangle
              end
              item
                Action = Ellipse
              end
              item
                Action = ElliArc
              end
              item
                Action = PolyBezier
              end
              item
                Action = Text
              end>
            Caption = '&Draw'
          end
          item
            Items = <
              item
                Action = AlignLeft
              end
              item
                Action = AlignRight
              end
              item
                Action = AlignTop
              end
              item
                Action = AlignBottom
              end
              item
                Action = AlignHorizontalCenter
              end
              item
                Action = AlignVerticalCenter
              end>
            Caption = '&Align'
          end
          item
            Items = <
              item
                Action = OptionsToggleGrid
              end
              item
                Action = OptionsLineGrid
              end
              item
                Action = OptionsPixelGrid
              end
              item
                Action = OptionsSnapToGrid
              end
              item
                Action = OptionsSnapToShape
              end
              item
                Action = OptionsTurboOption
              end>
            Caption = '&Options'
          end
          item
            Items = <
              item
                Action = ZoomZoomin
              end
              item
                Action = ZoomZoomout
              end
              item
                Action = ZoomNicefit
              end>
            Caption = '&Zoom'
          end
          item
            Items = <
              item
                Action = WindowsInspector
              end
              item
                Action = WindowsLibrary
              end
              item
                Action = WindowsLayer
              end>
            Caption = '&Windows'
          end
          item
            Items = <
              item
                Action = HelpHome
              end
              item
                Action = HelpOrder
              end
              item
                Action = HelpAbout
              end>
            Caption = '&Help'
          end>
        ActionBar = ActionMainMenuBar1
      end
      item
        Items = <
          item
            Action = FileNew
          end
          item
            Action = FileOpen
          end
          item
            Action = FileSaveAs
          end
          item
            Action = FilePrint
          end
          item
            Action = EditUndo
          end
          item
            Action = EditCut
          end
          item
            Action = EditCopy
          end
          item
            Action = EditPaste
          end
          item
            Action = EditDelete
          end
          item
            Action = ZoomZoomin
          end
          item
            Action = ZoomZoomout
          end
          item
            Action = ZoomNicefit
          end>
        ActionBar = ActionToolBar1
      end>
    Images = ImageList1
    object FileNew: TAction
      Category = 'File'
      Caption = '&New'
      OnExecute = FileNewExecute
    end
    object FileOpen: TFileOpen
      Category = 'File'
      Caption = '&Open...'
      Dialog.Filter = 'Drawings (*.tcad)|*.tcad'
      BeforeExecute = FileOpenBeforeExecute
      OnAccept = FileOpenAccept
    end
    object FileSaveAs: TFileSaveAs
      Category = 'File'
      Caption = 'Save &As...'
      Dialog.Filter = 'Drawings (*.tcad)|*.tcad'
      OnAccept = FileSaveAsAccept
    end
    object FileLoadBlock: TFileOpen
      Category = 'File'
      Caption = '&Load Block...'
      Dialog.Filter = 'Drawings (*.tcad)|*.tcad'
      BeforeExecute = FileLoadBlockBeforeExecute
      OnAccept = FileLoadBlockAccept
    end
    object FileOpenLib: TFileOpen
      Category = 'File'
      Caption = 'Open &Library...'
      Dialog.Filter = 'Libraries (*.lib)|*.lib|All files (*.*)|*.*'
      BeforeExecute = FileOpenLibBeforeExecute
      OnAccept = FileOpenLibAccept
    end
    object FileImportDxf: TAction
      Category = 'File'
      Caption = '&Import DXF...'
      OnExecute = FileImportDxfExecute
    end
    object FileExportBitmap: TFileSaveAs
      Category = 'File'
      Caption = 'Export &Bitmap...'
      Dialog.Filter = 'Bitmaps (*.bmp)|*.bmp'
      OnAccept = FileExportBitmapAccept
    end
    object FileExportJpeg: TFileSaveAs
      Category = 'File'
      Caption = 'Export &JPEG...'
      Dialog.Filter = 'JPEG images (*.jpg)|*.jpg'
      OnAccept = FileExportJpegAccept
    end
    object FileExportWmf: TFileSaveAs
      Category = 'File'
      Caption = 'Export &WMF...'
      Dialog.Filter = 'Metafiles (*.wmf)|*.wmf'
      OnAccept = FileExportWmfAccept
    end
    object FileExportDxf: TFileSaveAs
      Category = 'File'
      Caption = 'Export &DXF...'
      Dialog.Filter = 'DXF files (*.dxf)|*.dxf'
      OnAccept = FileExportDxfAccept
    end
    object FilePageSetup: TAction
      Category = 'File'
      Caption = 'Page Set&up...'
      OnExecute = FilePageSetupExecute
    end
    object FilePrintSetup: TFilePrintSetup
      Category = 'File'
      Caption = 'P&rint Setup...'
    end
    object FilePrint: TAction
      Category = 'File'
      Caption = '&Print...'
      OnExecute = FilePrintExecute
    end
    object FileExit: TAction
      Category = 'File'
      Caption = 'E&xit'
      OnExecute = FileExitExecute
    end
    object EditUndo: TAction
      Category = 'Edit'
      Caption = '&Undo'
      OnExecute = EditUndoExecute
    end
    object EditCut: TAction
      Category = 'Edit'
      Caption = 'Cu&t'
      OnExecute = EditCutExecute
    end
    object EditCopy: TAction
      Category = 'Edit'
      Caption = '&Copy'
      OnExecute = EditCopyExecute
    end
    object EditPaste: TAction
      Category = 'Edit'
      Caption = '&Paste'
      OnExecute = EditPasteExecute
    end
    object EditDelete: TAction
      Category = 'Edit'
      Caption = '&Delete'
      OnExecute = EditDeleteExecute
    end
    object EditGroup: TAction
      Category = 'Edit'
      Caption = '&Group'
      OnExecute = EditGroupExecute
    end
    object EditUngroup: TAction
      Category = 'Edit'
      Caption = 'U&ngroup'
      OnExecute = EditUngroupExecute
    end
    object EditBringToFront: TAction
      Category = 'Edit'
      Caption = 'Bring to &Front'
      OnExecute = EditBringToFrontExecute
    end
    object EditSendToBack: TAction
      Category = 'Edit'
      Caption = 'Send to &Back'
      OnExecute = EditSendToBackExecute
    end
    object EditBringToFrontByStep: TAction
      Category = 'Edit'
      Caption = 'Bring Forward'
      OnExecute = EditBringToFrontByStepExecute
    end
    object EditSendToBackByStep: TAction
      Category = 'Edit'
      Caption = 'Send Backward'
      OnExecute = EditSendToBackByStepExecute
    end
    object EditFlipHorizontal: TAction
      Category = 'Edit'
      Caption = 'Flip &Horizontal'
      OnExecute = EditFlipHorizontalExecute
    end
    object EditFlipVertical: TAction
      Category = 'Edit'
      Caption = 'Flip &Vertical'
      OnExecute = EditFlipVerticalExecute
    end
    object EditLock: TAction
      Category = 'Edit'
      Caption = '&Lock'
      OnExecute = EditLockExecute
    end
    object EditUnlock: TAction
      Category = 'Edit'
      Caption = 'Unloc&k'
      OnExecute = EditUnlockExecute
    end
    object SelectShape: TAction
      Category = 'Select'
      Caption = 'Select &Shape'
      OnExecute = SelectShapeExecute
    end
    object SelectMoreShapes: TAction
      Category = 'Select'
      Caption = 'Select &More Shapes'
      OnExecute = SelectMoreShapesExecute
    end
    object SelectAllShapes: TAction
      Category = 'Select'
      Caption = 'Select &All'
      OnExecute = SelectAllShapesExecute
    end
    object DeselectShape: TAction
      Category = 'Select'
      Caption = '&Deselect'
      OnExecute = DeselectShapeExecute
    end
    object Line: TAction
      Category = 'Draw'
      Caption = '&Line'
      OnExecute = LineExecute
    end
    object LineLinkLine: TAction
      Category = 'Draw'
      Caption = 'Line Link Line'
      OnExecute = LineLinkLineExecute
    end
    object RuleLine: TAction
      Category = 'Draw'
      Caption = '&Rule Line'
      OnExecute = RuleLineExecute
    end
    object PolyLine: TAction
      Category = 'Draw'
      Caption = '&PolyLine'
      OnExecute = PolyLineExecute
    end
    object Polygon: TAction
      Category = 'Draw'
      Caption = 'Poly&gon'
      OnExecute = PolygonExecute
    end
    object Rectangle: TAction
      Category = 'Draw'
      Caption = 'Re&ctangle'
      OnExecute = RectangleExecute
    end
    object Ellipse: TAction
      Category = 'Draw'
      Caption = '&Ellipse'
      OnExecute = EllipseExecute
    end
    object ElliArc: TAction
      Category = 'Draw'
      Caption = 'Elliptic &Arc'
      OnExecute = ElliArcExecute
    end
    object PolyBezier: TAction
      Category = 'Draw'
      Caption = 'Poly&Bezier'
      OnExecute = PolyBezierExecute
    end
    object Text: TAction
      Category = 'Draw'
      Caption = '&Text'
      OnExecute = TextExecute
    end
    object AlignLeft: TAction
      Category = 'Align'
      Caption = '&Left'
      OnExecute = AlignLeftExecute
    end
    object AlignRight: TAction
      Category = 'Align'
      Caption = '&Right'
      OnExecute = AlignRightExecute
    end
    object AlignTop: TAction
      Category = 'Align'
      Caption = '&Top'
      OnExecute = AlignTopExecute
    end
    object AlignBottom: TAction
      Category = 'Align'
      Caption = '&Bottom'
      OnExecute = AlignBottomExecute
    end
    object AlignHorizontalCenter: TAction
      Category = 'Align'
      Caption = '&Horizontal Center'
      OnExecute = AlignHorizontalCenterExecute
    end
    object AlignVerticalCenter: TAction
      Category = 'Align'
      Caption = '&Vertical Center'
      OnExecute = AlignVerticalCenterExecute
    end
    object OptionsToggleGrid: TAction
      Category = 'Options'
      Caption = 'Show &Grid'
      OnExecute = OptionsToggleGridExecute
    end
    object OptionsLineGrid: TAction
      Category = 'Options'
      Caption = '&Line Grid'
      OnExecute = OptionsLineGridExecute
    end
    object OptionsPixelGrid: TAction
      Category = 'Options'
      Caption = '&Pixel Grid'
      OnExecute = OptionsPixelGridExecute
    end
    object OptionsSnapToGrid: TAction
      Category = 'Options'
      Caption = 'Snap to G&rid'
      OnExecute = OptionsSnapToGridExecute
    end
    object OptionsSnapToShape: TAction
      Category = 'Options'
      Caption = 'Snap to &Shape'
      OnExecute = OptionsSnapToShapeExecute
    end
    object OptionsTurboOption: TAction
      Category = 'Options'
      Caption = '&Turbo Options...'
      OnExecute = OptionsTurboOptionExecute
    end
    object ZoomZoomin: TAction
      Category = 'Zoom'
      Caption = 'Zoom &In'
      OnExecute = ZoomZoominExecute
    end
    object ZoomZoomout: TAction
      Category = 'Zoom'
      Caption = 'Zoom &Out'
      OnExecute = ZoomZoomoutExecute
    end
    object ZoomNicefit: TAction
      Category = 'Zoom'
      Caption = '&Fit'
      OnExecute = ZoomNicefitExecute
    end
    object WindowsInspector: TAction
      Category = 'Windows'
      Caption = '&Inspector'
      OnExecute = WindowsInspectorExecute
    end
    object WindowsLibrary: TAction
      Category = 'Windows'
      Caption = '&Library'
      OnExecute = WindowsLibraryExecute
    end
    object WindowsLayer: TAction
      Category = 'Windows'
      Caption = 'La&yer'
      OnExecute = WindowsLayerExecute
    end
    object HelpHome: TAction
      Category = 'Help'
      Caption = '&Home Page'
      OnExecute = HelpHomeExecute
    end
    object HelpOrder: TAction
      Category = 'Help'
      Caption = '&Order'
      OnExecute = HelpOrderExecute
    end
    object HelpAbout: TAction
      Category = 'Help'
      Caption = '&About...'
      OnExecute = HelpAboutExecute
    end
  end
end
