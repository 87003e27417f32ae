object RenameForm: TRenameForm
  Left = 320
  Top = 240
  BorderStyle = bsDialog
  Caption = 'Rename'
  ClientWidth = 300
  ClientHeight = 112
  Position = poMainFormCenter
  object lblOldName: TLabel
    Left = 8
    Top = 12
    Caption = 'Old name'
  end
  object edtOleName: TEdit
    Left = 80
    Top = 8
    Width = 212
    ReadOnly = True
  end
  object lblNewName: TLabel
    Left = 8
    Top = 44
    Caption = 'New name'
  end
  object edtNewName: TEdit
    Left = 80
    Top = 40
    Width = 212
  end
  object BitBtn1: TBitBtn
    Left = 136
    Top = 78
    Width = 75
    Height = 25
    Caption = 'OK'
    Kind = bkOK
  end
  object BitBtn2: TBitBtn
    Left = 217
    Top = 78
    Width = 75
    Height = 25
    Caption = 'Cancel'
    Kind = bkCancel
  end
end
