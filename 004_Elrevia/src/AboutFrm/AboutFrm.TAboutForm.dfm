object AboutForm: TAboutForm
  Width = 320
  Height = 180
  BorderStyle = bsDialog
  Caption = 'About'
  Position = poMainFormCenter
  object Panel1: TPanel
    Align = alClient
    object Image1: TImage
      Align = alClient
      OnClick = Image1Click
    end
    object Label1: TLabel
      Left = 20
      Top = 30
      Caption = 'Ixrolor 1.0'
    end
  end
end
