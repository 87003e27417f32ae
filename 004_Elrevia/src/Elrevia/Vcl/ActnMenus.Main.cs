/*
 * Holds the animation helpers, keyboard navigation and message handlers of the same menu bar. The
 * animation helpers pick AnimateWindow flags from where the popup sits relative to its parent
 * control. GetNextItem walks items for Select, and WMKeyDown maps accelerator, arrow, Home, End,
 * Return, Escape and Delete keys onto selection, closing and design-time deletion. CMItemClicked
 * and CMItemKeyed start a loop on a bar that is not in one by reposting the message to itself
 * first, so the loop picks it up. The setters copy settings from the parent menu and keep free
 * notifications in step.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;

namespace Elrevia.Vcl
{
    /// <summary>
    /// Represents a menu on a toolbar.
    /// </summary>
    public partial class TCustomActionMenuBar
    {

        /// <summary>
        /// Default animation follows the system settings: a fade when menu fade is on, otherwise an
        /// unfold, and no animation when menu animation is off. It runs only when the parent allows
        /// popups to animate or when hiding.
        /// </summary>
        private static void DefaultAnimation(ref AnimationInfo Animation, TCustomActionMenuBar Self)
        {
            LongBool LAnimateMenuItem = default(LongBool);
            Windows.SystemParametersInfo(SPI_GETMENUANIMATION, 0, ref LAnimateMenuItem, 0);
            if (Units.Controls.SupportsAnimateWindow)
            {
                if (Self.FParentMenu.FAnimatePopups || !(Animation.Show))
                {
                    if ((int)LAnimateMenuItem != 0)
                    {
                        Windows.SystemParametersInfo(SPI_GETMENUFADE, 0, ref LAnimateMenuItem, 0);
                        if ((int)LAnimateMenuItem != 0)
                        {
                            Windows.AnimateWindow(Self.Handle, (uint)Self.FAnimateDuration, (uint)(AW_BLEND | AnimationStyles.HideShow[Animation.Show ? 1 : 0]));
                        }
                        else
                        {
                            // The unfold direction depends on the parent control's screen top. For
                            // example, with the control at y=200 and the popup at Top=100, 100 <
                            // 195 picks index 1, while Top=198 picks index 0.
                            Animation.P = Self.FParentControl.Parent.ClientToScreen(Self.FParentControl.BoundsRect.TopLeft);
                            Windows.AnimateWindow(Self.Handle, (uint)Self.FAnimateDuration, (uint)(AnimationStyles.UnfoldAnimationStyle[(Self.Top < Animation.P.Y - 5) ? 1 : 0] | AnimationStyles.HideShow[Animation.Show ? 1 : 0]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Animates with the given style pair. The pair is indexed by whether the parent control's
        /// top lies more than 2 pixels below the popup's top, and the array is copied first. It
        /// runs when animation is supported and the parent allows popups, or whenever hiding; a
        /// slide skips the hide.
        /// </summary>
        private static void FoldAnimation(ref AnimationInfo Animation, TCustomActionMenuBar Self, int[] Style)
        {
            Style = ((int[])(Style.Clone()));
            if ((Units.Controls.SupportsAnimateWindow) && (Self.FParentMenu.FAnimatePopups) || !(Animation.Show))
            {
                Animation.P = Self.FParentControl.ClientToScreen(Types.Point(Self.FParentControl.Left, Self.FParentControl.Top));
                if ((Self.FAnimationStyle != TAnimationStyle.asSlide) || (Animation.Show))
                {
                    // A menu item's position is formed by adding its parent's Left and Top; other
                    // controls are converted to screen coordinates.
                    if (Self.FParentControl is TCustomMenuItem)
                    {
                        Animation.P = Types.Point(Self.FParentControl.Left + Self.FParentControl.Parent.Left, Self.FParentControl.Top + Self.FParentControl.Parent.Top);
                    }
                    else
                    {
                        Animation.P = Self.FParentControl.Parent.ClientToScreen(Self.FParentControl.BoundsRect.TopLeft);
                    }

                    Windows.AnimateWindow(Self.Handle, (uint)Self.FAnimateDuration, (uint)(Style[Animation.P.Y > Self.Top + 2 ? 1 : 0] | AnimationStyles.HideShow[Animation.Show ? 1 : 0]));
                }
            }
        }

        /// <summary>
        /// Walks from the selection in the given direction to the next item that can take the
        /// selection. On a designer surface, any item with a control qualifies; in design mode, an
        /// enabled one; at run time, a visible non-separator. It returns false when the walk runs
        /// out of items.
        /// </summary>
        private bool GetNextItem(bool Forward, ref TActionClientItem NextItem)
        {
            TCustomActionMenuBar Self = this;
            bool Result = true;
            NextItem = Selected;
            while (Result)
            {
                if (Forward)
                {
                    NextItem = FindNext(NextItem, true);
                }
                else
                {
                    NextItem = FindPrevious(NextItem, true);
                }

                if (NextItem != null && (NextItem.Control != null))
                {
                    if ((TComponentHelper.get_ComponentState(Self) & TComponentState.csDesigning) != 0)
                    {
                        break;
                    }

                    if (Self.DesignMode)
                    {
                        if (NextItem.Control.Enabled)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (!(NextItem.Separator) && (NextItem.Control.Visible))
                        {
                            break;
                        }
                    }
                }

                Result = NextItem != null;
            }
            Result = NextItem != null;
            return Result;
        }

        /// <summary>
        /// Throws when the item does not allow moving, with its caption in the message.
        /// </summary>
        private static void CheckMove(TActionClientItem AnItem)
        {
            if ((AnItem.ChangesAllowed & TChangesAllowedSet.caMove) == 0)
            {
                ClassReference ExceptionClass = Elrevia.Delphi.Units.System.ClassOf(typeof(System.Exception).TypeHandle);
                throw ExceptionHelper.CreateFmt(ExceptionClass, Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SMoveNotAllowed"), new object[] { AnItem.Caption });
            }
        }

        /// <summary>
        /// Returns true when every compared font attribute equals the screen menu font.
        /// </summary>
        private static bool IsMenuModified(TCustomActionMenuBar Self)
        {
            bool Result = !(Elrevia.Delphi.Units.System.String_Compare(Self.Font.Name, Forms.Screen.MenuFont.Name) != 0 || Self.Font.Style != Forms.Screen.MenuFont.Style ||
                Self.Font.Color != Forms.Screen.MenuFont.Color || Self.Font.Pitch != Forms.Screen.MenuFont.Pitch ||
                Self.Font.PixelsPerInch != Forms.Screen.MenuFont.PixelsPerInch || Self.Font.Height != Forms.Screen.MenuFont.Height ||
                Self.Font.Size != Forms.Screen.MenuFont.Size);
            return Result;
        }

        #region Events

        /// <summary>
        /// Handles keys while this bar is in a loop. Digits and letters without Ctrl key the
        /// matching accelerator item of the top menu, and navigation keys move or act on the
        /// selection.
        /// </summary>
        [MessageMethod(WM_KEYDOWN)]
        public virtual void WMKeyDown(ref TWMKey Message)
        {
            base.WMKeyDown(ref Message);
            if (FInMenuLoop)
            {
                if (RootMenu != null)
                {
                    char FCharCode = (char)Message.CharCode;
                    if (FCharCode >= '0')
                    {
                        if (FCharCode <= '9' || FCharCode >= 'A' && FCharCode <= 'Z')
                        {
                            if ((Forms.KeyboardStateToShiftState() & TShiftState.ssCtrl) == 0)
                            {
                                TActionClientItem SendingItem = RootMenu.PopupStack.Peek().FindAccelItem(Message.CharCode);
                                if (SendingItem != null)
                                {
                                    SendingItem.Control.Keyed();
                                }
                            }
                        }
                    }
                }

                switch (Message.CharCode)
                {
                    case VK_UP:
                        Select(false);
                        break;
                    case VK_DOWN:
                        Select(true);
                        break;
                    case VK_HOME:
                        SelectItem(FindFirstVisibleItem().Control);
                        break;
                    case VK_END:
                        SelectItem(FindLastVisibleItem().Control);
                        break;
                    case VK_RETURN:
                        if (Selected != null)
                        {
                            Selected.Control.Keyed();
                        }
                        break;
                    // Escape first ends a design-time item drag, then cancels any other drag, and
                    // only otherwise closes the menu.
                    case VK_ESCAPE:
                        if ((DesignMode) && FDragItem != null)
                        {
                            Units.Controls.DragDone(false);
                        }
                        else if (Units.Controls.Mouse.IsDragging)
                        {
                            Units.Controls.CancelDrag();
                        }
                        else
                        {
                            CloseMenu();
                        }
                        break;
                    case VK_DELETE:
                        // Design-time delete: it throws if deletion is not allowed and asks for
                        // confirmation when the item has sub-items. The next item is picked before
                        // deletion, the previous one when the last item is removed.
                        if (DesignMode && (Selected != null))
                        {
                            TActionClientItem Item = Selected;
                            if ((Item.ChangesAllowed & TChangesAllowedSet.caDelete) == 0)
                            {
                                throw new System.Exception(Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SDeleteNotAllowed"));
                            }

                            if ((Item.HasItems) && (Dialogs.MessageDlg(SysUtils.Format(Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SDeleteItemWithSubItems"), new object[] { Item.Caption }), TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbOK | TMsgDlgButtons.mbCancel, 0) != mrOk))
                            {
                                break;
                            }

                            int ItemIndex = Item.Index;
                            if (ItemIndex == ItemCount() - 1)
                            {
                                Item = FindPrevious(Item, false);
                            }
                            else
                            {
                                Item = FindNext(Item, false);
                            }

                            ActionClient.Items.Delete(ItemIndex);
                            if (Item != null)
                            {
                                Item.Control.Selected = true;
                            }
                            else
                            {
                                // When no item is left to select, the parent control is reselected
                                // through a posted CM_ITEMSELECTED. Its wParam of 1 makes the loop
                                // free the handle.
                                GCHandle ObjectHandle = GCHandle.Alloc(ParentControl, GCHandleType.Normal);
                                Windows.PostMessage(RootMenu.Handle, CM_ITEMSELECTED, 1, (int)((IntPtr)ObjectHandle));
                            }

                            ActnMan.NotifyDesigner(this);
                        }

                        break;

                }
            }
        }

        [MessageMethod(CM_ENTERMENULOOP)]
        public virtual void CMEnterMenuLoop(ref TMessage Message)
        {
            TrackMenu();
        }

        [MessageMethod(CM_FONTCHANGED)]
        public virtual void CMFontchanged(ref TMessage Message)
        {
            base.CMFontChanged(ref Message);
            // The flag becomes true only when the new font matches the screen menu font in every
            // compared attribute.
            FUseSystemFont = IsMenuModified(this);
            AdjustSize();
        }


        [MessageMethod(CM_ITEMCLICKED)]
        public virtual void CMItemClicked(ref TCMItemMsg Message)
        {
            // Inside a loop, ProcessMenuLoop has already handled this message, so only the
            // sender's handle is freed and lParam is cleared to prevent a second free. Outside a
            // loop, the message is reposted and the loop started, so the loop receives it.
            if (FInMenuLoop)
            {
                if ((Message.OriginalMessage.WParam != 0) && (Message.OriginalMessage.LParam != 0))
                {
                    GCHandle ObjectHandle = (GCHandle)new IntPtr(Message.OriginalMessage.LParam);
                    if (ObjectHandle.IsAllocated)
                    {
                        ObjectHandle.Free();
                    }

                    Message.OriginalMessage.LParam = 0;
                }
            }
            else
            {
                Windows.PostMessage(Handle, Message.Msg, Message.OriginalMessage.WParam, Message.OriginalMessage.LParam);
                TrackMenu();
            }
        }

        [MessageMethod(WM_MOUSEACTIVATE)]
        public virtual void WMMouseActivate(ref TWMMouseActivate Message)
        {
            base.WMMouseActivate(ref Message);
            if (FInMenuLoop)
            {
                // While in a loop, clicking the bar does not activate its window.
                Message.Result = MA_NOACTIVATE;
            }
        }
        #endregion

        /// <summary>
        /// Linking to a parent makes this its child menu and copies its hotkey display,
        /// control-class handler and animation style.
        /// </summary>
        internal void SetParentMenu(TCustomActionMenuBar Value)
        {
            if (!(Equals(FParentMenu, Value)))
            {
                FParentMenu = Value;
                if (FParentMenu != null)
                {
                    FParentMenu.FChildMenu = this;
                    PersistentHotKeys = FParentMenu.PersistentHotKeys;
                    if (FParentMenu.get_OnGetControlClass() != null)
                    {
                        set_OnGetControlClass(FParentMenu.get_OnGetControlClass());
                    }

                    FAnimationStyle = FParentMenu.AnimationStyle;
                }
            }
        }

        [MessageMethod(CM_ITEMKEYED)]
        public virtual void CMItemKeyed(ref TCMItemMsg Message)
        {
            if (FInMenuLoop)
            {
                if ((Message.OriginalMessage.WParam != 0) && (Message.OriginalMessage.LParam != 0))
                {
                    GCHandle ObjectHandle = (GCHandle)new IntPtr(Message.OriginalMessage.LParam);
                    if (ObjectHandle.IsAllocated)
                    {
                        ObjectHandle.Free();
                    }

                    Message.OriginalMessage.LParam = 0;
                }
            }
            else
            {
                Windows.PostMessage(Handle, Message.Msg, Message.OriginalMessage.WParam, Message.OriginalMessage.LParam);
                TrackMenu();
            }
        }

        internal void SetAnimateDuration(int Value)
        {
            if (Value <= 0)
            {
                FAnimateDuration = 1;
            }
            else
            {
                FAnimateDuration = Value;
            }
        }

        /// <summary>
        /// Sends CM_ACTION to every visible, enabled form with a window handle, so their actions
        /// update while the menu loop blocks the normal idle processing.
        /// </summary>
        internal void DoActionIdle()
        {
            for (int i = 0; i <= Forms.Screen.CustomFormCount - 1; i++)
            {
                TCustomForm AForm = Forms.Screen[i];
                if (AForm.HandleAllocated() && ((int)Windows.IsWindowVisible(AForm.Handle) != 0) && ((int)Windows.IsWindowEnabled(AForm.Handle) != 0))
                {
                    AForm.Perform(CM_ACTION, 0, 0);
                }
            }
        }

        /// <summary>
        /// Moves the free notification to the new mouse control, so Notification clears the field
        /// if that control is destroyed.
        /// </summary>
        internal void SetMouseControl(TControl Value)
        {
            if (!(Equals(Value, MouseControl)))
            {
                if (FMouseControl != null)
                {
                    FMouseControl.RemoveFreeNotification(this);
                }

                FMouseControl = Value;
                if (FMouseControl != null)
                {
                    FMouseControl.FreeNotification(this);
                }
            }
        }

        /// <summary>
        /// Turning the option on copies the screen menu font at once; turning it off keeps the
        /// current font.
        /// </summary>
        internal void SetUseSystemFont(bool Value)
        {
            if (FUseSystemFont != Value)
            {
                FUseSystemFont = Value;
                if (Value)
                {
                    Font.Assign(Forms.Screen.MenuFont);
                }
            }
        }
    }
}
