object MainForm: TMainForm
  Left = 100
  Top = 60
  Width = 1000
  Height = 700
  Caption = 'LibManager'
  OnActivate = FormActivate
  OnCreate = FormCreate
  OnDestroy = FormDestroy
  OnResize = FormResize
  OnShow = FormShow
  object ActionMainMenuBar1: TActionMainMenuBar
    Align = alTop
    Height = 24
  end
  object ActionToolBar1: TActionToolBar
    Align = alTop
    Height = 26
  end
  object Panel1: TPanel
    Align = alTop
    Height = 30
    object sbSelecting: TSpeedButton
      Left = 2
      Top = 2
      Width = 48
      Height = 25
      Caption = 'Select'
      GroupIndex = 1
      Down = True
      OnClick = sbSelectingClick
    end
    object sbRotateSelecting: TSpeedButton
      Left = 50
      Top = 2
      Width = 48
      Height = 25
      Caption = 'Rotate'
      GroupIndex = 1
      OnClick = sbRotateSelectingClick
    end
    object sbLine: TSpeedButton
      Left = 98
      Top = 2
      Width = 40
      Height = 25
      Caption = 'Line'
      GroupIndex = 1
      OnClick = sbLineClick
    end
    object sbRectangle: TSpeedButton
      Left = 138
      Top = 2
      Width = 40
      Height = 25
      Caption = 'Rect'
      GroupIndex = 1
      OnClick = sbRectangleClick
    end
    object sbEllipse: TSpeedButton
      Left = 178
      Top = 2
      Width = 48
      Height = 25
      Caption = 'Ellipse'
      GroupIndex = 1
      OnClick = sbEllipseClick
    end
    object sbPolyLine: TSpeedButton
      Left = 226
      Top = 2
      Width = 56
      Height = 25
      Caption = 'Polyline'
      GroupIndex = 1
      OnClick = sbPolyLineClick
    end
    object sbPolygon: TSpeedButton
      Left = 282
      Top = 2
      Width = 56
      Height = 25
      Caption = 'Polygon'
      GroupIndex = 1
      OnClick = sbPolygonClick
    end
    object sbPolyBezier: TSpeedButton
      Left = 338
      Top = 2
      Width = 48
      Height = 25
      Caption = 'Bezier'
      GroupIndex = 1
      OnClick = sbPolyBezierClick
    end
    object sbElliArc: TSpeedButton
      Left = 386
      Top = 2
      Width = 36
      Height = 25
      Caption = 'Arc'
      GroupIndex = 1
      OnClick = sbElliArcClick
    end
    object sbText: TSpeedButton
      Left = 422
      Top = 2
      Width = 40
      Height = 25
      Caption = 'Text'
      GroupIndex = 1
      OnClick = sbTextClick
    end
    object sbImage: TSpeedButton
      Left = 462
      Top = 2
      Width = 48
      Height = 25
      Caption = 'Image'
      GroupIndex = 1
      OnClick = sbImageClick
    end
    object sbLinkPoint: TSpeedButton
      Left = 510
      Top = 2
      Width = 64
      Height = 25
      Caption = 'Link point'
      GroupIndex = 1
      OnClick = sbLinkPointClick
    end
    object sbAddAPoint: TSpeedButton
      Left = 574
      Top = 2
      Width = 40
      Height = 25
      Caption = '+Pt'
      GroupIndex = 1
      OnClick = sbAddAPointClick
    end
    object sbRemoveAPoint: TSpeedButton
      Left = 614
      Top = 2
      Width = 40
      Height = 25
      Caption = '-Pt'
      GroupIndex = 1
      OnClick = sbRemoveAPointClick
    end
    object sbZoomin: TSpeedButton
      Left = 654
      Top = 2
      Width = 40
      Height = 25
      Caption = 'Z+'
      GroupIndex = 1
    end
    object sbZoomout: TSpeedButton
      Left = 694
      Top = 2
      Width = 40
      Height = 25
      Caption = 'Z-'
      GroupIndex = 1
    end
    object cbZoom: TComboBox
      Left = 740
      Top = 4
      Width = 70
      Items.Strings = (
        '50%'
        '75%'
        '100%'
        '110%'
        '130%'
        '200%'
        '400%'
        '800%')
      Text = '100%'
      OnChange = cbZoomChange
    end
    object sbAbout: TSpeedButton
      Left = 816
      Top = 2
      Width = 48
      Height = 25
      Caption = 'About'
      OnClick = sbAboutClick
    end
    object lblLabelXY: TLabel
      Left = 870
      Top = 8
    end
    object lblLabelValue: TLabel
      Left = 920
      Top = 8
    end
  end
  object StatusBar1: TStatusBar
    Align = alBottom
    Panels = <
      item
        Width = 250
      end
      item
        Width = 150
      end
      item
        Width = 250
      end>
  end
  object PageControl1: TPageControl
    Align = alLeft
    Width = 240
    object tsLibrary: TTabSheet
      Caption = 'Library'
      object LibListView: TListView
        Align = alClient
        LargeImages = LibImageList
        SmallImages = LibImageList
        PopupMenu = PopupMenu1
        OnKeyDown = LibListViewKeyDown
        OnSelectItem = LibListViewSelectItem
      end
    end
    object tsInspector: TTabSheet
      Caption = 'Inspector'
      object GroupBox1: TGroupBox
        Left = 0
        Top = 0
        Width = 230
        Height = 112
        Caption = 'Pen && Brush'
        object lblPenStyle: TLabel
          Left = 6
          Top = 18
          Caption = 'Pen style'
        end
        object cbPenStyle: TComboBox
          Left = 90
          Top = 14
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'psSolid'
            'psDash'
            'psDot'
            'psDashDot'
            'psDashDotDot'
            'psClear'
            'psInsideFrame')
          OnChange = cbPenStyleChange
        end
        object lblPenColor: TLabel
          Left = 6
          Top = 36
          Caption = 'Pen color'
        end
        object clrPenColor: TColorBox
          Left = 90
          Top = 32
          Width = 130
          OnChange = clrPenColorChange
        end
        object lblPenWidth: TLabel
          Left = 6
          Top = 54
          Caption = 'Pen width'
        end
        object sePenWidth: TSpinEdit
          Left = 90
          Top = 50
          Width = 60
          MinValue = 1
          MaxValue = 100
          Value = 1
          OnChange = sePenWidthChange
        end
        object lblBrushStyle: TLabel
          Left = 6
          Top = 72
          Caption = 'Brush style'
        end
        object cbBrushStyle: TComboBox
          Left = 90
          Top = 68
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'bsSolid'
            'bsClear'
            'bsHorizontal'
            'bsVertical'
            'bsFDiagonal'
            'bsBDiagonal'
            'bsCross'
            'bsDiagCross')
          OnChange = cbBrushStyleChange
        end
        object lblBrushColor: TLabel
          Left = 6
          Top = 90
          Caption = 'Brush color'
        end
        object clrBrushColor: TColorBox
          Left = 90
          Top = 86
          Width = 130
          OnChange = clrBrushColorChange
        end
      end
      object gbShare: TGroupBox
        Left = 0
        Top = 112
        Width = 230
        Height = 104
        Caption = 'Shape'
        object lblAngle: TLabel
          Left = 6
          Top = 20
          Caption = 'Angle'
        end
        object edtAngle: TEdit
          Left = 90
          Top = 16
          Width = 60
          OnKeyDown = edtAngleKeyDown
        end
        object lblInfo: TLabel
          Left = 6
          Top = 42
          Caption = 'Info'
        end
        object edtInfo: TEdit
          Left = 90
          Top = 38
          Width = 130
          OnKeyDown = edtInfoKeyDown
        end
        object cbLock: TCheckBox
          Left = 6
          Top = 62
          Width = 70
          Caption = 'Lock'
          OnClick = cbLockClick
        end
        object cbFlipHorizontal: TCheckBox
          Left = 6
          Top = 80
          Width = 100
          Caption = 'Flip horizontal'
          OnClick = cbFlipHorizontalClick
        end
        object cbFlipVertical: TCheckBox
          Left = 112
          Top = 80
          Width = 100
          Caption = 'Flip vertical'
          OnClick = cbFlipVerticalClick
        end
      end
      object gbLine: TGroupBox
        Left = 0
        Top = 216
        Width = 230
        Height = 104
        Caption = 'Line'
        object lblArrowStyle: TLabel
          Left = 6
          Top = 18
          Caption = 'Arrow style'
        end
        object cbArrowStyle: TComboBox
          Left = 90
          Top = 14
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'ANone'
            'ALeft'
            'ARight'
            'ADouble')
          OnChange = cbArrowStyleChange
        end
        object lblArrowAngle: TLabel
          Left = 6
          Top = 40
          Caption = 'Arrow angle'
        end
        object edtArrowAngle: TEdit
          Left = 90
          Top = 36
          Width = 60
          OnKeyDown = edtArrowAngleKeyDown
        end
        object lblArrowLength: TLabel
          Left = 6
          Top = 60
          Caption = 'Arrow length'
        end
        object edtArrowLength: TEdit
          Left = 90
          Top = 56
          Width = 60
          OnKeyDown = edtArrowLengthKeyDown
        end
        object lblArrowOffset: TLabel
          Left = 6
          Top = 80
          Caption = 'Arrow offset'
        end
        object edtArrowOffset: TEdit
          Left = 90
          Top = 76
          Width = 60
          OnKeyDown = edtArrowOffsetKeyDown
        end
      end
      object gbElliArc: TGroupBox
        Left = 0
        Top = 216
        Width = 230
        Height = 64
        Caption = 'Arc'
        object lblArcMode: TLabel
          Left = 6
          Top = 18
          Caption = 'Arc mode'
        end
        object cbArcMode: TComboBox
          Left = 90
          Top = 14
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'amCircle'
            'amEllipse')
          OnChange = cbArcModeChange
        end
        object lblArcStyle: TLabel
          Left = 6
          Top = 40
          Caption = 'Arc style'
        end
        object cbArcStyle: TComboBox
          Left = 90
          Top = 36
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'asArc'
            'asChord'
            'asSector')
          OnChange = cbArcStyleChange
        end
      end
      object gbText: TGroupBox
        Left = 0
        Top = 216
        Width = 230
        Height = 190
        Caption = 'Text'
        object Label1: TLabel
          Left = 6
          Top = 18
          Caption = 'Horizontal'
        end
        object cbHAlignment: TComboBox
          Left = 90
          Top = 14
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'taLeftJustify'
            'taRightJustify'
            'taCenter')
          OnChange = cbHAlignmentChange
        end
        object Label2: TLabel
          Left = 6
          Top = 40
          Caption = 'Vertical'
        end
        object cbVAlignment: TComboBox
          Left = 90
          Top = 36
          Width = 130
          Style = csDropDownList
          Items.Strings = (
            'vaTop'
            'vaMiddle'
            'vaBottom')
          OnChange = cbVAlignmentChange
        end
        object cbIsBorder: TCheckBox
          Left = 6
          Top = 60
          Width = 70
          Caption = 'Border'
          OnClick = cbIsBorderClick
        end
        object cbIsSolid: TCheckBox
          Left = 80
          Top = 60
          Width = 70
          Caption = 'Solid'
          OnClick = cbIsSolidClick
        end
        object cbWordWrap: TCheckBox
          Left = 150
          Top = 60
          Width = 76
          Caption = 'Word wrap'
          OnClick = cbWordWrapClick
        end
        object Label3: TLabel
          Left = 6
          Top = 82
          Caption = 'Lines (Enter applies)'
        end
        object Memo1: TMemo
          Left = 6
          Top = 98
          Width = 216
          Height = 86
          OnKeyDown = Memo1KeyDown
        end
      end
      object gbImage: TGroupBox
        Left = 0
        Top = 216
        Width = 230
        Height = 120
        Caption = 'Image'
        object sbLoad: TSpeedButton
          Left = 6
          Top = 16
          Width = 60
          Height = 22
          Caption = 'Load...'
          OnClick = sbLoadClick
        end
        object lblBrightness: TLabel
          Left = 6
          Top = 46
          Caption = 'Brightness'
        end
        object seBrightness: TSpinEdit
          Left = 90
          Top = 42
          Width = 60
          MinValue = -255
          MaxValue = 255
          OnChange = seBrightnessChange
        end
        object lblContrast: TLabel
          Left = 6
          Top = 68
          Caption = 'Contrast'
        end
        object seContrast: TSpinEdit
          Left = 90
          Top = 64
          Width = 60
          MinValue = -255
          MaxValue = 255
          OnChange = seContrastChange
        end
        object cbGrayscale: TCheckBox
          Left = 6
          Top = 94
          Width = 70
          Caption = 'Grayscale'
          OnClick = cbGrayscaleClick
        end
        object cbTransparent: TCheckBox
          Left = 78
          Top = 94
          Width = 80
          Caption = 'Transparent'
          OnClick = cbTransparentClick
        end
        object cbBorder: TCheckBox
          Left = 160
          Top = 94
          Width = 64
          Caption = 'Border'
          OnClick = cbBorderClick
        end
      end
    end
  end
  object Splitter1: TSplitter
    Align = alLeft
    Left = 240
    Width = 4
    OnMoved = Splitter1Moved
  end
  object ScrollBox1: TScrollBox
    Align = alClient
    Color = clGray
    object MyCAD1: DrawingCanvas
      Width = 400
      Height = 400
      OnActionToolToSelecting = MyCAD1ActionToolToSelecting
      OnClick = MyCAD1Click
      OnMouseDown = MyCAD1MouseDown
      OnMouseMove = MyCAD1MouseMove
      OnMouseUp = MyCAD1MouseUp
      OnShapeAdded = MyCAD1ShapeAdded
      OnShapeSelected = MyCAD1ShapeSelected
    end
  end
  object ActionManager1: TActionManager
    ActionBars = <
      item
        ActionBar = ActionMainMenuBar1
        Items = <
          item
            Caption = '&File'
            Items = <
              item
                Action = FileNew
              end
              item
                Action = FileNewShape
              end
              item
                Action = FileOpen
              end
              item
                Action = FileSave
              end
              item
                Action = FileSaveLib
              end>
          end
          item
            Caption = '&Edit'
            Items = <
              item
                Action = EditUserData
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
          end
          item
            Caption = '&Options'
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
              end
              item
                Action = WindowsInspector
              end>
          end
          item
            Caption = '&Zoom'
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
          end
          item
            Caption = '&Help'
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
          end>
      end
      item
        ActionBar = ActionToolBar1
        Items.CaptionOptions = coAll
        Items = <
          item
            Action = FileNew
          end
          item
            Action = FileOpen
          end
          item
            Action = FileSave
          end
          item
            Action = FileNewShape
          end
          item
            Action = EditUserData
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
      end>
    object FileNew: TAction
      Category = 'File'
      Caption = '&New library'
      OnExecute = FileNewExecute
    end
    object FileNewShape: TAction
      Category = 'File'
      Caption = 'New &shape'
      OnExecute = FileNewShapeExecute
    end
    object FileOpen: TFileOpen
      Category = 'File'
      Caption = '&Open...'
      BeforeExecute = FileOpenBeforeExecute
      OnAccept = FileOpenAccept
    end
    object FileSave: TAction
      Category = 'File'
      Caption = 'S&ave'
      OnExecute = FileSaveExecute
    end
    object FileSaveLib: TFileSaveAs
      Category = 'File'
      Caption = 'Save library &as...'
      BeforeExecute = FileSaveLibBeforeExecute
      OnAccept = FileSaveLibAccept
    end
    object EditUserData: TAction
      Category = 'Edit'
      Caption = 'User &data...'
      OnExecute = EditUserDataExecute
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
      Caption = 'Bring to front'
      OnExecute = EditBringToFrontExecute
    end
    object EditSendToBack: TAction
      Category = 'Edit'
      Caption = 'Send to back'
      OnExecute = EditSendToBackExecute
    end
    object EditBringToFrontByStep: TAction
      Category = 'Edit'
      Caption = 'Bring forward'
      OnExecute = EditBringToFrontByStepExecute
    end
    object EditSendToBackByStep: TAction
      Category = 'Edit'
      Caption = 'Send backward'
      OnExecute = EditSendToBackByStepExecute
    end
    object EditFlipHorizontal: TAction
      Category = 'Edit'
      Caption = 'Flip horizontal'
      OnExecute = EditFlipHorizontalExecute
    end
    object EditFlipVertical: TAction
      Category = 'Edit'
      Caption = 'Flip vertical'
      OnExecute = EditFlipVerticalExecute
    end
    object AlignLeft: TAction
      Category = 'Edit'
      Caption = 'Align left'
      OnExecute = AlignLeftExecute
    end
    object AlignRight: TAction
      Category = 'Edit'
      Caption = 'Align right'
      OnExecute = AlignRightExecute
    end
    object AlignTop: TAction
      Category = 'Edit'
      Caption = 'Align top'
      OnExecute = AlignTopExecute
    end
    object AlignBottom: TAction
      Category = 'Edit'
      Caption = 'Align bottom'
      OnExecute = AlignBottomExecute
    end
    object AlignHorizontalCenter: TAction
      Category = 'Edit'
      Caption = 'Align horizontal centres'
      OnExecute = AlignHorizontalCenterExecute
    end
    object AlignVerticalCenter: TAction
      Category = 'Edit'
      Caption = 'Align vertical centres'
      OnExecute = AlignVerticalCenterExecute
    end
    object OptionsToggleGrid: TAction
      Category = 'Options'
      Caption = '&Grid on/off'
      OnExecute = OptionsToggleGridExecute
    end
    object OptionsLineGrid: TAction
      Category = 'Options'
      Caption = '&Line grid'
      OnExecute = OptionsLineGridExecute
    end
    object OptionsPixelGrid: TAction
      Category = 'Options'
      Caption = '&Pixel grid'
      OnExecute = OptionsPixelGridExecute
    end
    object OptionsSnapToGrid: TAction
      Category = 'Options'
      Caption = 'Snap to grid'
      OnExecute = OptionsSnapToGridExecute
    end
    object OptionsSnapToShape: TAction
      Category = 'Options'
      Caption = 'Snap to shape'
      OnExecute = OptionsSnapToShapeExecute
    end
    object OptionsTurboOption: TAction
      Category = 'Options'
      Caption = '&Turbo options...'
      OnExecute = OptionsTurboOptionExecute
    end
    object WindowsInspector: TAction
      Category = 'Options'
      Caption = '&Inspector'
      OnExecute = WindowsInspectorExecute
    end
    object ZoomZoomin: TAction
      Category = 'Zoom'
      Caption = 'Zoom &in'
      OnExecute = ZoomZoominExecute
    end
    object ZoomZoomout: TAction
      Category = 'Zoom'
      Caption = 'Zoom &out'
      OnExecute = ZoomZoomoutExecute
    end
    object ZoomNicefit: TAction
      Category = 'Zoom'
      Caption = '&Fit'
      OnExecute = ZoomNicefitExecute
    end
    object HelpHome: TAction
      Category = 'Help'
      Caption = '&Home page'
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
  object LibImageList: TImageList
    Width = 64
    Height = 64
  end
  object OpenPictureDialog1: TOpenPictureDialog
  end
  object FileSaveDialog: TSaveDialog
    DefaultExt = 'lib'
    Filter = 'Shape library|*.lib|All files|*.*'
  end
  object PopupMenu1: TPopupMenu
    object Viewstyle1: TMenuItem
      Caption = 'View style'
      object Icon1: TMenuItem
        Caption = 'Icon'
        OnClick = Icon1Click
      end
      object List1: TMenuItem
        Caption = 'List'
        OnClick = List1Click
      end
    end
    object N1: TMenuItem
      Caption = '-'
    end
    object Rename1: TMenuItem
      Caption = 'Rename...'
      OnClick = Rename1Click
    end
    object Delete1: TMenuItem
      Caption = 'Delete'
      OnClick = Delete1Click
    end
  end
end
