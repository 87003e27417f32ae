object PrintPreviewForm: TPrintPreviewForm
  Width = 800
  Height = 600
  Caption = 'Print Preview'
  Position = poMainFormCenter
  OnResize = FormResize
  object Panel1: TPanel
    Align = alTop
    Height = 36
    object cbZoom: TComboBox
      Left = 8
      Top = 7
      Width = 120
      Style = csDropDownList
      Items.Strings = (
        '50%'
        '100%'
        '150%'
        '200%'
        'Fit to width'
        'Full page'
        'Actual size')
      ItemIndex = 1
      OnChange = cbZoomChange
    end
    object bbPrint: TBitBtn
      Left = 140
      Top = 4
      Width = 100
      Height = 28
      Caption = 'Print'
      OnClick = bbPrintClick
    end
    object bbPrintCurrentLayer: TBitBtn
      Left = 248
      Top = 4
      Width = 150
      Height = 28
      Caption = 'Print current layer'
      OnClick = bbPrintCurrentLayerClick
    end
  end
  object ScrollBox1: TScrollBox
    Align = alClient
    Color = clGray
    object Image1: TImage
      Left = 0
      Top = 0
    end
  end
end
