object TurboOptionForm: TTurboOptionForm
  Width = 260
  Height = 150
  BorderStyle = bsDialog
  Caption = 'Turbo Options'
  Position = poMainFormCenter
  OnShow = FormShow
  object cbUndoFeature: TCheckBox
    Left = 12
    Top = 14
    Width = 220
    Caption = 'Limit undo steps'
    OnClick = cbUndoFeatureClick
  end
  object seUndoStep: TSpinEdit
    Left = 30
    Top = 40
    Width = 70
    MinValue = 1
    MaxValue = 255
  end
  object bbOK: TBitBtn
    Left = 150
    Top = 74
    Width = 88
    Height = 28
    Caption = 'OK'
    OnClick = bbOKClick
  end
end
