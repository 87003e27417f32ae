object PageSetupForm: TPageSetupForm
  Width = 470
  Height = 400
  BorderStyle = bsDialog
  Caption = 'Page Setup'
  Position = poMainFormCenter
  OnShow = FormShow
  object gbPage: TGroupBox
    Left = 8
    Top = 8
    Width = 220
    Height = 80
    Caption = 'Page'
    object lblPageColor: TLabel
      Left = 8
      Top = 22
      Caption = 'Color'
    end
    object clrPageColor: TColorBox
      Left = 80
      Top = 18
      Width = 130
      OnChange = clrPageColorChange
    end
    object lblPageStyle: TLabel
      Left = 8
      Top = 50
      Caption = 'Style'
    end
    object cbPageStyle: TComboBox
      Left = 80
      Top = 46
      Width = 130
      Style = csDropDownList
      Items.Strings = (
        'A0'
        'A1'
        'A2'
        'A3'
        'A4'
        'A5'
        'B3'
        'B4'
        'B5'
        'Custom')
      OnChange = cbPageStyleChange
    end
  end
  object gbDimension: TGroupBox
    Left = 8
    Top = 96
    Width = 220
    Height = 84
    Caption = 'Dimension'
    object lblUnit: TLabel
      Left = 8
      Top = 22
      Caption = 'Unit'
    end
    object cbUnit: TComboBox
      Left = 80
      Top = 18
      Width = 130
      Style = csDropDownList
      Items.Strings = (
        'pixel'
        'mm'
        'cm'
        'dm'
        'm'
        'inch')
      OnChange = cbUnitChange
    end
    object lblRatio: TLabel
      Left = 8
      Top = 52
      Caption = 'Ratio'
    end
    object edtRatio: TEdit
      Left = 80
      Top = 48
      Width = 50
    end
    object Label1: TLabel
      Left = 134
      Top = 52
      Caption = '%'
    end
    object btnSetup: TButton
      Left = 150
      Top = 46
      Width = 60
      Height = 25
      Caption = 'Set'
      OnClick = btnSetupClick
    end
  end
  object gbGridOperation: TGroupBox
    Left = 8
    Top = 188
    Width = 220
    Height = 106
    Caption = 'Grid'
    object lblSnapPixel: TLabel
      Left = 8
      Top = 22
      Caption = 'Snap pixels'
    end
    object seSnapPixel: TSpinEdit
      Left = 100
      Top = 18
      Width = 60
      MaxValue = 255
      OnChange = seSnapPixelChange
    end
    object lblGridWidth: TLabel
      Left = 8
      Top = 50
      Caption = 'Grid width'
    end
    object seGridWidth: TSpinEdit
      Left = 100
      Top = 46
      Width = 60
      MinValue = 1
      MaxValue = 255
      OnChange = seGridWidthChange
    end
    object lblGridHeight: TLabel
      Left = 8
      Top = 78
      Caption = 'Grid height'
    end
    object seGridHeight: TSpinEdit
      Left = 100
      Top = 74
      Width = 60
      MinValue = 1
      MaxValue = 255
      OnChange = seGridHeightChange
    end
  end
  object gbBackground: TGroupBox
    Left = 236
    Top = 8
    Width = 220
    Height = 286
    Caption = 'Background'
    object Panel1: TPanel
      Left = 8
      Top = 18
      Width = 204
      Height = 170
      object Image1: TImage
        Align = alClient
        Stretch = True
        OnClick = Image1Click
      end
    end
    object lblPosition: TLabel
      Left = 8
      Top = 200
      Caption = 'Position'
    end
    object cbPosition: TComboBox
      Left = 80
      Top = 196
      Width = 132
      Style = csDropDownList
      Items.Strings = (
        'Tiled'
        'Stretch'
        'Center'
        'LeftTop')
      OnChange = cbPositionChange
    end
    object btnLoad: TButton
      Left = 8
      Top = 240
      Width = 96
      Height = 25
      Caption = 'Load...'
      OnClick = btnLoadClick
    end
    object btnClear: TButton
      Left = 116
      Top = 240
      Width = 96
      Height = 25
      Caption = 'Clear'
      OnClick = btnClearClick
    end
  end
  object bbClose: TBitBtn
    Left = 368
    Top = 310
    Width = 88
    Height = 28
    Caption = 'Close'
    OnClick = bbCloseClick
  end
  object OpenPictureDialog1: TOpenPictureDialog
  end
end
