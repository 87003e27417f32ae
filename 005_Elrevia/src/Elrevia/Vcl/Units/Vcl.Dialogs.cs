/*
 * Builds modal message boxes and a one-line text prompt, sizing every control from the average
 * character size of the form's font. ShowMessage, ShowMessagePos, MessageDlg and MessageDlgPos all
 * pass through MessageDlgPosHelp. That method has CreateMessageDialog build the form, applies the
 * position, shows the form modally and frees it. The button tables are parallel arrays indexed by
 * the button's ordinal. ButtonWidths is a static cache shared by every dialog. InputQuery builds
 * its own form directly, and CenterWindow positions an existing window on a chosen monitor.
 */
using System;
using System.Text;

namespace Elrevia.Vcl.Units
{
    public sealed partial class Dialogs
    {
        public static bool ForceCurrentDirectory = false;

        /// <summary>
        /// Thirteen constants, each a single bit, held in a fixed order.
        /// </summary>
        internal static readonly uint[] FindOptions = {
                                                (uint)0x00000001,
                                                (uint)0x00000008,
                                                (uint)0x00008000,
                                                (uint)0x00010000,
                                                (uint)0x00004000,
                                                (uint)0x00000004,
                                                (uint)0x00000800,
                                                (uint)0x00000400,
                                                (uint)0x00001000,
                                                (uint)0x00000010,
                                                (uint)0x00000020,
                                                (uint)0x00000002,
                                                (uint)0x00000080
                                                };

        /// <summary>
        /// Title per dialog type, indexed by the type's ordinal. It is only read for types other
        /// than mtCustom, which takes the application title instead.
        /// </summary>
        internal static string[] Captions = {
                                                Consts.SMsgDlgWarning,
                                                Consts.SMsgDlgError,
                                                Consts.SMsgDlgInformation,
                                                Consts.SMsgDlgConfirm,
                                                ""
                                                };

        /// <summary>
        /// Icon id per dialog type, indexed by ordinal. It is passed to LoadIcon only when the type
        /// is not mtCustom.
        /// </summary>
        internal static int[] IconIDs = { 32515, 32513, 32516, 32514, -1 };

        /// <summary>
        /// ButtonNames, ButtonCaptions, ModalResults and ButtonWidths are parallel arrays of 11
        /// entries, indexed by (int)TMsgDlgBtn from mbYes through mbHelp.
        /// </summary>
        internal static string[] ButtonNames = { "Yes", "No", "OK", "Cancel", "Abort", "Retry", "Ignore", "All", "NoToAll", "YesToAll", "Help" };

        internal static string[] ButtonCaptions = {
                                                Consts.SMsgDlgYes,
                                                Consts.SMsgDlgNo,
                                                Consts.SMsgDlgOK,
                                                Consts.SMsgDlgCancel,
                                                Consts.SMsgDlgAbort,
                                                Consts.SMsgDlgRetry,
                                                Consts.SMsgDlgIgnore,
                                                Consts.SMsgDlgAll,
                                                Consts.SMsgDlgNoToAll,
                                                Consts.SMsgDlgYesToAll,
                                                Consts.SMsgDlgHelp
                                                };

        /// <summary>
        /// Value that ShowModal returns when the matching button is pressed.
        /// </summary>
        internal static int[] ModalResults = { 6, 7, 1, 2, 3, 4, 5, 8, 9, 10, 0 };

        /// <summary>
        /// Cached caption width plus padding for each button, where zero means not yet measured.
        /// Being static, a width measured once is reused by later dialogs.
        /// </summary>
        internal static int[] ButtonWidths = new int[11];

        /// <summary>
        /// Tests the bit at the button's ordinal in the set mask; for example ordinal 2 tests mask
        /// 4. Ordinals of 16 or more are rejected rather than shifted.
        /// </summary>
        private static bool InButtons(TMsgDlgBtn Button, TMsgDlgButtons Buttons)
        {
            return (int)Button < 16 && ((int)Buttons & (1 << (int)Button)) != 0;
        }

        internal static void CenterWindow(uint Wnd)
        {
            // Picks a monitor: the active form's monitor if a main form exists, otherwise the main
            // form's own monitor, and with no main form the first monitor.
            TRect R;
            TMonitor M = null;
            Windows.GetWindowRect(Wnd, out R);
            if (Forms.Application.MainForm != null)
            {
                if (Forms.Screen.ActiveForm != null)
                {
                    M = Forms.Screen.ActiveForm.Monitor;
                }
                else
                {
                    M = Forms.Application.MainForm.Monitor;
                }
            }
            else
            {
                M = Forms.Screen.get_Monitors(0);
            }
            // Centers horizontally and places the window a third of the way down. For example, a
            // 1920x1080 monitor with a 400x300 window gives offsets 760 and 260. Size and z-order
            // are kept, and the window is not activated.
            Windows.SetWindowPos(Wnd, (uint)(0), M.Left + (M.Width - R.Right + R.Left) / 2, M.Top + (M.Height - R.Bottom + R.Top) / 3, 0, 0, (uint)(Windows.SWP_NOZORDER | Windows.SWP_NOSIZE | Windows.SWP_NOACTIVATE));
        }

        internal static TPoint GetAveCharSize(TCanvas Canvas)
        {
            int I;
            TPoint Result = default(TPoint);

            // Fills 52 slots with A–Z followed by a–z, so the measured width covers both cases.
            var Buffer = new StringBuilder(new string(' ', 52));
            for (I = 0; I <= 26 - 1; I++)
            {
                Buffer[I] = (char)(I + 65);
            }
            for (I = 0; I <= 26 - 1; I++)
            {
                Buffer[I + 26] = (char)(I + 97);
            }
            TSize Size;

            Windows.GetTextExtentPoint(Canvas.Handle, Buffer.ToString(), 52, out Size);
            // Integer division gives the average letter width; for example a 364-pixel extent
            // gives 7. The height is the font's line height.
            Result.X = (Size.cx / 52);
            Result.Y = Size.cy;
            return Result;
        }

        public static TForm CreateMessageDialog(string Msg, TMsgDlgType DlgType, TMsgDlgButtons Buttons)
        {
            TMsgDlgBtn B;

            TMsgDlgBtn DefaultButton;
            TMsgDlgBtn CancelButton;
            // Returns an unshown form whose layout is computed entirely here. poDesigned keeps the
            // Left and Top set below unless the caller changes Position.
            TForm R = new TMessageForm(Forms.Application, 0);
            R.BiDiMode = Forms.Application.BiDiMode;
            R.BorderStyle = TFormBorderStyle.bsDialog;
            R.Canvas.Font = R.Font;
            R.KeyPreview = true;
            R.Position = TPosition.poDesigned;
            R.OnKeyDown = new TKeyEvent((R as TMessageForm).CustomKeyDown);
            TButton Button;
            TLabel Txt;
            TPoint A = GetAveCharSize(R.Canvas);
            // Dialog units: horizontal values are quarters of the average char width and vertical
            // ones eighths of its height. With A.X = 7 the margin is 14 and the base button width
            // 50*7/4 is about 88.
            int HorzMargin = Windows.MulDiv(8, A.X, 4);
            int VertMargin = Windows.MulDiv(8, A.Y, 8);
            int HorzSpacing = Windows.MulDiv(10, A.X, 4);
            int VertSpacing = Windows.MulDiv(10, A.Y, 8);
            int ButtonWidth = Windows.MulDiv(50, A.X, 4);
            // Measures each requested caption once, caching its text width plus 8. The widest
            // caption raises ButtonWidth, so all buttons share one width.
            for (B = TMsgDlgBtn.mbYes; B <= TMsgDlgBtn.mbHelp; B++)
            {
                if (InButtons(B, Buttons))
                {
                    if (ButtonWidths[(int)B] == 0)
                    {
                        TRect R0 = Types.EmptyRect;
                        Windows.DrawText(R.Canvas.Handle, ButtonCaptions[(int)B], -1, ref R0, (uint)(Windows.DT_CALCRECT | Windows.DT_LEFT | Windows.DT_SINGLELINE | R.DrawTextBiDiModeFlagsReadingOnly()));
                        ButtonWidths[(int)B] = R0.Right - R0.Left + 8;
                    }
                    if (ButtonWidths[(int)B] > ButtonWidth)
                        ButtonWidth = ButtonWidths[(int)B];
                }
            }
            int ButtonHeight = Windows.MulDiv(14, A.Y, 8);
            int ButtonSpacing = Windows.MulDiv(4, A.X, 4);
            TRect TextRect;
            // Measures the message with word wrapping inside half the screen width. DT_CALCRECT
            // leaves the needed width and height in TextRect.
            Windows.SetRect(out TextRect, 0, 0, Forms.Screen.Width / 2, 0);
            Windows.DrawText(R.Canvas.Handle, Msg, (Msg == null ? 0 : Msg.Length) + 1, ref TextRect, (uint)(Windows.DT_CALCRECT | Windows.DT_WORDBREAK | Windows.DT_EXPANDTABS | R.DrawTextBiDiModeFlagsReadingOnly()));
            int IconID = IconIDs[(int)DlgType];
            int ALeft = TextRect.Right;
            int ATop = TextRect.Bottom;
            // Non-custom types reserve a 32-pixel icon column plus spacing to the left, and at
            // least 32 pixels of height for the icon.
            if (DlgType != TMsgDlgType.mtCustom)
            {
                ALeft = ALeft + 32 + HorzSpacing;
                if (ATop < 32)
                    ATop = 32;
            }
            int ButtonCount = 0;
            for (B = TMsgDlgBtn.mbYes; B <= TMsgDlgBtn.mbHelp; B++)
            {
                if (InButtons(B, Buttons))
                    ButtonCount++;
            }
            int ButtonGroupWidth = 0;
            // For example, two buttons 88 wide with spacing 7 take 88*2 + 7 = 183 pixels.
            if (ButtonCount != 0)
                ButtonGroupWidth = ButtonWidth * ButtonCount + ButtonSpacing * (ButtonCount - 1);

            // The form is as wide as the wider of the content and the button row, plus a margin on
            // each side. Its height stacks the content, the spacing, the button row and two
            // vertical margins.
            R.ClientWidth = System.Math.Max(ALeft, ButtonGroupWidth) + (HorzMargin << 1);
            R.ClientHeight = ATop + ButtonHeight + VertSpacing + (VertMargin << 1);

            // Centers on the whole screen by default; MessageDlgPosHelp may then override the
            // position.
            R.Left = Forms.Screen.Width / 2 - R.Width / 2;
            R.Top = Forms.Screen.Height / 2 - R.Height / 2;
            if (DlgType != TMsgDlgType.mtCustom)
            {
                R.Caption = Captions[(int)DlgType];
            }
            else
            {
                R.Caption = Forms.Application.Title;
            }
            if (DlgType != TMsgDlgType.mtCustom)
            {
                TImage Image = new TImage(R);
                Image.Name = "Image";
                Image.Parent = R;
                Image.Picture.Icon.Handle = Windows.LoadIcon(0, IconID);
                Image.SetBounds(HorzMargin, VertMargin, 32, 32);
            }
            (R as TMessageForm).Message = new TLabel(R);
            Txt = (R as TMessageForm).Message;
            Txt.Name = "Message";
            Txt.Parent = R;
            Txt.WordWrap = true;
            Txt.Caption = Msg;
            Txt.BoundsRect = TextRect;
            Txt.BiDiMode = R.BiDiMode;
            // Works out to HorzMargin plus the icon column, or just HorzMargin for mtCustom. With
            // right-to-left reading it is mirrored across the client width.
            int TextLeft = ALeft - TextRect.Right + HorzMargin;
            if (Txt.UseRightToLeftAlignment())
                TextLeft = R.ClientWidth - TextLeft - Txt.Width;
            Txt.SetBounds(TextLeft, VertMargin, TextRect.Right, TextRect.Bottom);
            
            // Default is OK, else Yes, else Retry. If the chosen button is not in the set, no
            // created button matches, so none is marked default.
            if ((Buttons & TMsgDlgButtons.mbOK) != 0)
            {
                DefaultButton = TMsgDlgBtn.mbOK;
            }
            else
            {
                if ((Buttons & TMsgDlgButtons.mbYes) != 0)
                {
                    DefaultButton = TMsgDlgBtn.mbYes;
                }
                else
                {
                    DefaultButton = TMsgDlgBtn.mbRetry;
                }
            }

            // Cancel (Escape) goes to Cancel, else No, else OK. As with the default, it has effect
            // only if that button is created.
            if ((Buttons & TMsgDlgButtons.mbCancel) != 0)
            {
                CancelButton = TMsgDlgBtn.mbCancel;
            }
            else
            {
                if ((Buttons & TMsgDlgButtons.mbNo) != 0)
                {
                    CancelButton = TMsgDlgBtn.mbNo;
                }
                else
                {
                    CancelButton = TMsgDlgBtn.mbOK;
                }
            }

            // Starts the button row so that the whole group is centered. Each created button
            // advances the indent by its width plus the spacing, in ordinal order.
            int HorzIndent = (R.ClientWidth - ButtonGroupWidth) / 2;
            for (B = TMsgDlgBtn.mbYes; B <= TMsgDlgBtn.mbHelp; B++)
            {
                if (InButtons(B, Buttons))
                {
                    Button = new TButton(R);
                    Button.Name = ButtonNames[(int)B];
                    Button.Parent = R;
                    Button.Caption = ButtonCaptions[(int)B];
                    Button.ModalResult = (TModalResult)ModalResults[(int)B];
                    if (B == DefaultButton)
                        Button.Default = true;
                    if (B == CancelButton)
                        Button.Cancel = true;
                    Button.SetBounds(HorzIndent, ATop + VertMargin + VertSpacing, ButtonWidth, ButtonHeight);
                    HorzIndent = HorzIndent + ButtonWidth + ButtonSpacing;
                    // Only the Help button gets a click handler.
                    if (B == TMsgDlgBtn.mbHelp)
                        Button.OnClick = new TNotifyEvent((R as TMessageForm).HelpButtonClick);
                }
            }
            return R;
        }

        public static int MessageDlg(string Msg, TMsgDlgType DlgType, TMsgDlgButtons Buttons, int HelpCtx)
        {

            // Passing -1 for both coordinates makes MessageDlgPosHelp switch to screen centering.
            var Result = MessageDlgPosHelp(Msg, DlgType, Buttons, HelpCtx, -1, -1, "");

            return Result;
        }

        public static int MessageDlgPos(string Msg, TMsgDlgType DlgType, TMsgDlgButtons Buttons, int HelpCtx, int X, int Y)
        {

            var Result = MessageDlgPosHelp(Msg, DlgType, Buttons, HelpCtx, X, Y, "");

            return Result;
        }

        public static int MessageDlgPosHelp(string Msg, TMsgDlgType DlgType, TMsgDlgButtons Buttons, int HelpCtx, int X, int Y, string HelpFileName)
        {
            int Result;
            var Dialog = CreateMessageDialog(Msg, DlgType, Buttons);

            try
            {
                Dialog.HelpContext = (THelpContext)HelpCtx;
                Dialog.HelpFile = HelpFileName;
                // A coordinate of zero or more overrides the computed position. Only when both are
                // negative does the dialog switch to poScreenCenter, so one negative coordinate
                // keeps the computed value on that axis.
                if (X >= 0)
                    Dialog.Left = X;
                if (Y >= 0)
                    Dialog.Top = Y;
                if ((Y < 0) && (X < 0))
                    Dialog.Position = TPosition.poScreenCenter;
                // The result is the ModalResult of the pressed button, taken from the ModalResults
                // table.
                Result = Dialog.ShowModal();
            }
            finally
            {
                // Frees the dialog even when ShowModal throws.
                Dialog.Free();
            }

            return Result;
        }

        public static void ShowMessage(string Msg)
        {
            ShowMessagePos(Msg, -1, -1);
        }

        public static void ShowMessagePos(string Msg, int X, int Y)
        {

            // mtCustom with only OK gives a dialog with no icon whose title is the application
            // title.
            MessageDlgPos(Msg, TMsgDlgType.mtCustom, TMsgDlgButtons.mbOK, 0, X, Y);
        }

        /// <summary>
        /// Returns true and replaces Value only when the dialog closes with modal result 1, which
        /// is the OK button. Cancel, Escape and closing the form leave Value unchanged.
        /// </summary>
        public static bool InputQuery(string ACaption, string APrompt, ref string Value)
        {
            bool Result = false;
            TForm Form = new TForm(Forms.Application);
            try
            {
                TButton OKButton;
                TButton CancelButton;
                Form.Canvas.Font = Form.Font;
                TPoint A = GetAveCharSize(Form.Canvas);
                Form.BorderStyle = TFormBorderStyle.bsDialog;
                Form.Caption = ACaption;
                Form.ClientWidth = Windows.MulDiv(180, A.X, 4);
                Form.Position = TPosition.poScreenCenter;
                TLabel Prompt = new TLabel(Form);
                Prompt.Parent = Form;
                Prompt.Caption = APrompt;
                Prompt.Left = Windows.MulDiv(8, A.X, 4);
                Prompt.Top = Windows.MulDiv(8, A.Y, 8);
                // Wraps the prompt at the same 164 units used for the edit width, so the prompt is
                // never wider than the edit.
                Prompt.Constraints.MaxWidth = (TConstraintSize)(uint)Windows.MulDiv(164, A.X, 4);
                Prompt.WordWrap = true;
                TEdit Edit = new TEdit(Form);
                Edit.Parent = Form;
                Edit.Left = Prompt.Left;
                // The edit sits 5 pixels below the prompt, so its Top depends on the prompt's
                // height after wrapping.
                Edit.Top = Prompt.Top + Prompt.Height + 5;
                Edit.Width = Windows.MulDiv(164, A.X, 4);
                Edit.MaxLength = 255;
                Edit.Text = Value;
                Edit.SelectAll();
                // Despite its name, ALeft is the top row shared by both buttons, 15 pixels below
                // the edit.
                int ALeft = Edit.Top + Edit.Height + 15;
                int ButtonWidth = Windows.MulDiv(50, A.X, 4);
                int ButtonHeight = Windows.MulDiv(14, A.Y, 8);
                OKButton = new TButton(Form);
                OKButton.Parent = Form;
                OKButton.Caption = Consts.SMsgDlgOK;
                OKButton.ModalResult = (TModalResult)1;
                OKButton.Default = true;
                // OK spans units 38 to 88 and Cancel starts at unit 92, leaving a 4-unit gap.
                OKButton.SetBounds(Windows.MulDiv(38, A.X, 4), ALeft, ButtonWidth, ButtonHeight);
                CancelButton = new TButton(Form);
                CancelButton.Parent = Form;
                CancelButton.Caption = Consts.SMsgDlgCancel;
                CancelButton.ModalResult = (TModalResult)2;
                CancelButton.Cancel = true;
                CancelButton.SetBounds(Windows.MulDiv(92, A.X, 4), Edit.Top + Edit.Height + 15, ButtonWidth, ButtonHeight);
                // The form height ends 13 pixels below the buttons.
                Form.ClientHeight = CancelButton.Top + CancelButton.Height + 13;
                if (Form.ShowModal() == 1)
                {
                    Value = Edit.Text;
                    Result = true;
                }
            }
            finally
            {
                Form.Free();
            }
            return Result;

        }
    }
}
