object UserDataForm: TUserDataForm
  Left = 300
  Top = 200
  BorderStyle = bsDialog
  Caption = 'User data'
  ClientWidth = 360
  ClientHeight = 260
  Position = poMainFormCenter
  OnCreate = FormCreate
  object UserDataEditor: TValueListEditor
    Left = 8
    Top = 8
    Width = 250
    Height = 244
    TitleCaptions.Strings = (
      'Key'
      'Value')
    OnSelectCell = UserDataEditorSelectCell
  end
  object btnAdd: TButton
    Left = 268
    Top = 8
    Width = 84
    Height = 25
    Caption = '&Add...'
    OnClick = btnAddClick
  end
  object btnInsert: TButton
    Left = 268
    Top = 40
    Width = 84
    Height = 25
    Caption = '&Insert...'
    OnClick = btnInsertClick
  end
  object btnDelete: TButton
    Left = 268
    Top = 72
    Width = 84
    Height = 25
    Caption = '&Delete'
    OnClick = btnDeleteClick
  end
  object btnClose: TButton
    Left = 268
    Top = 227
    Width = 84
    Height = 25
    Caption = '&Close'
    OnClick = btnCloseClick
  end
end
