object UserKeyAddForm: TUserKeyAddForm
  Left = 320
  Top = 240
  BorderStyle = bsDialog
  Caption = 'Add key'
  ClientWidth = 300
  ClientHeight = 112
  Position = poMainFormCenter
  object lblKey: TLabel
    Left = 8
    Top = 12
    Caption = 'Key'
  end
  object KeyEdit: TEdit
    Left = 64
    Top = 8
    Width = 228
  end
  object lblValue: TLabel
    Left = 8
    Top = 44
    Caption = 'Value'
  end
  object ValueEdit: TEdit
    Left = 64
    Top = 40
    Width = 228
  end
  object btnOK: TButton
    Left = 136
    Top = 78
    Width = 75
    Height = 25
    Caption = 'OK'
    Default = True
    ModalResult = mrOk
  end
  object btnCancel: TButton
    Left = 217
    Top = 78
    Width = 75
    Height = 25
    Cancel = True
    Caption = 'Cancel'
    ModalResult = mrCancel
  end
end
