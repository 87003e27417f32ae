object StringsForm: TStringsForm
  BorderStyle = bsDialog
  Caption = 'String List Editor'
  ClientHeight = 280
  ClientWidth = 400
  Position = poScreenCenter
  object lblCount: TLabel
    Left = 8
    Top = 8
    Caption = '0 lines'
  end
  object reStrings: TRichEdit
    Left = 8
    Top = 28
    Width = 384
    Height = 208
    ScrollBars = ssBoth
    WordWrap = False
    OnChange = reStringsChange
  end
  object btnClear: TButton
    Left = 8
    Top = 246
    Caption = 'C&lear'
    OnClick = btnClearClick
  end
  object btnOK: TButton
    Left = 236
    Top = 246
    Caption = 'OK'
    Default = True
    ModalResult = mrOk
  end
  object btnCancel: TButton
    Left = 317
    Top = 246
    Caption = 'Cancel'
    Cancel = True
    ModalResult = mrCancel
  end
end
