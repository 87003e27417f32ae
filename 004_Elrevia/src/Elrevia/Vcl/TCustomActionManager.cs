/*
 * Keeps a tree of action bars and their client items for a set of actions, and decides which items
 * count as recently used. Searches by caption or action walk the tree through IterateClients with
 * FindClient, which hands each client to the procedure stored in FCompareProc. The search target
 * and the match are held in FCompareCaption, FAction and FFoundClient, so a search must set them
 * before FindItem runs, and two searches must not overlap. Layouts are saved and loaded through
 * component streaming; LoadFromStream first copies the live bars into DefaultActionBars, and
 * FLoading stops Loaded from repeating its file and session steps while a stream is read.
 * Notification removes clients, bar links and linked lists whose components go away, and GetUsage
 * reads integer thresholds cached in the priority schedule's Objects slots.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl.Units;

namespace Elrevia.Vcl {
  /// <summary>
  ///   Action manager class.
  /// </summary>
  [TUnitName("Elrevia.Vcl.ActnMan")]
  public class TCustomActionManager : TCustomActionList {
    /// <summary>
    ///   The FAction : TCustomAction field.
    /// </summary>
    internal TCustomAction FAction;
    /// <summary>
    ///   The FActionBars : TActionBars field.
    /// </summary>
    internal TActionBars FActionBars;
    /// <summary>
    ///   The FCompareCaption : string field.
    /// </summary>
    internal string FCompareCaption;
    /// <summary>
    ///   The FCompareProc : TActionProc field.
    /// </summary>
    internal TActionProc FCompareProc;
    /// <summary>
    ///   The FFoundClient : TActionClientItem field.
    /// </summary>
    internal TActionClientItem FFoundClient;
    /// <summary>
    ///   The FLinkedActionLists : TActionListCollection field.
    /// </summary>
    internal TActionListCollection FLinkedActionLists;
    /// <summary>
    ///   The FDefaultActionBars : TActionBars field.
    /// </summary>
    internal TActionBars FDefaultActionBars;
    /// <summary>
    ///   The FFileName : string field.
    /// </summary>
    internal string FFileName;
    /// <summary>
    ///   The FLoading : bool field.
    /// </summary>
    internal bool FLoading;
    /// <summary>
    ///   The FPrioritySchedule : TStringList field.
    /// </summary>
    internal TStringList FPrioritySchedule;
    /// <summary>
    ///   The FSaved : bool field.
    /// </summary>
    internal bool FSaved;
    /// <summary>
    ///   The FOnGetBarItemClass : TGetBarItemClassEvent field.
    /// </summary>
    internal TGetBarItemClassEvent FOnGetBarItemClass;
    /// <summary>
    ///   The FOnGetBarsClass : TGetBarsClassEvent field.
    /// </summary>
    internal TGetBarsClassEvent FOnGetBarsClass;
    /// <summary>
    ///   The FOnGetClientItemClass : TGetClientItemClassEvent field.
    /// </summary>
    internal TGetClientItemClassEvent FOnGetClientItemClass;
    /// <summary>
    ///   The FOnGetClientsClass : TGetClientsClassEvent field.
    /// </summary>
    internal TGetClientsClassEvent FOnGetClientsClass;
    /// <summary>
    ///   The FOnStyleChanged : TStyleChanged field.
    /// </summary>
    internal TStyleChanged FOnStyleChanged;
    /// <summary>
    ///   The FStyle : TActionBarStyle field.
    /// </summary>
    internal TActionBarStyle FStyle;
    /// <summary>
    ///   Class reference of the action manager.
    /// </summary>
    [System.CLSCompliant(false)]
    [ComVisible(false)]
    public class ActionManagerFactory : TCustomActionList.ComponentFactoryBase {
      /// <summary>
      /// One shared factory, created by the static constructor below, through which other code
      /// reaches the manager type.
      /// </summary>
      public static ActionManagerFactory Instance;
      public ActionManagerFactory() {
        // Records the manager's type and chains to the action-list factory as its parent, so
        // lookups through factories can climb to the base type.
        FInstanceTypeHandle = typeof(TCustomActionManager).TypeHandle;
        FClassParent = TCustomActionList.ComponentFactoryBase.Instance;
      }
      static ActionManagerFactory() {
        Instance = new ActionManagerFactory();
        // Forcing the manager's static constructor here means ActnMan's static state is ready as
        // soon as the factory exists.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomActionManager).TypeHandle);
      }
      public override object CreateInstance(System.ComponentModel.Component AOwner) {
        // Builds a manager owned by AOwner; all further setup happens in the constructor.
        object Result = new TCustomActionManager(AOwner);
        return Result;
      }
    }
    /// <summary>
    ///   Compares a clients caption.
    /// </summary>
    /// <param name="AClient">The client to compare.</param>
    internal void CompareCaption(TActionClient AClient) {
      // Only items can match; other clients, such as bars, fail the type test and are ignored. The
      // comparison ignores case, so a caption "File" matches a search for "file".
      if (AClient is TActionClientItem) {
        TActionClientItem item = (TActionClientItem)AClient;
        int compareResult = string.Compare(item.Caption, FCompareCaption, true);
        if (compareResult == 0) {
          FFoundClient = AClient as TActionClientItem;
        }
      }
    }
    /// <summary>
    ///   Compares an action.
    /// </summary>
    /// <param name="AClient">The action to compare.</param>
    internal void CompareAction(TActionClient AClient) {
      if (AClient is TActionClientItem) {
        TActionClientItem item = (TActionClientItem)AClient;
        // A null FAction matches any item whose Action is also null, because object.Equals treats
        // two nulls as equal.
        if (object.Equals(item.Action, FAction)) {
          FFoundClient = AClient as TActionClientItem;
        }
      }
    }
    /// <summary>
    ///   Finds an item.
    /// </summary>
    /// <returns>The result.</returns>
    internal TActionClientItem FindItem() {
      // Clearing first matters because FindClient only compares while FFoundClient is null, so a
      // match left over from an earlier search would block this one. The caller must already have
      // set FCompareProc and its target.
      FFoundClient = null;
      ActionBars.IterateClients(ActionBars, FindClient);
      TActionClientItem result = FFoundClient;
      return result;
    }
    /// <summary>
    ///   Sets action bars.
    /// </summary>
    /// <param name="Value">The value to set.</param>
    internal void SetActionBars([In] TActionBars Value) {
      // Copies contents into the existing collection instead of replacing the reference, so
      // FActionBars stays the object this manager owns and frees in Dispose.
      FActionBars.Assign(Value);
    }
    /// <summary>
    ///   Sets the priority schedule.
    /// </summary>
    /// <param name="Value">The value to set.</param>
    internal void SetPrioritySchedule([In] TStringList Value) {
      // An empty or whitespace-only list asks whether to restore the default schedule. A dialog
      // result of 1 (OK) loads cDefaultSchedule; any other result leaves the schedule empty, and
      // GetUsage then treats every item as used.
      if (string.IsNullOrEmpty(SysUtils.Trim(Value.Text))) {
        if (Dialogs.MessageDlg(Elrevia.Delphi.Units.System.LoadResString(typeof(Consts), "Elrevia.Vcl.Consts:SRestoreDefaultSchedule"), TMsgDlgType.mtConfirmation, TMsgDlgButtons.mbOK | TMsgDlgButtons.mbCancel, 0) == 1) {
           FPrioritySchedule.Text = ActnMan.cDefaultSchedule;
        }
         else {
           FPrioritySchedule.Clear();
        }
      }
       else {
         // Both conversions run before Assign, so if either one raises, the current schedule is
         // left unchanged.
         SysUtils.StrToInt(Value[0]);
         SysUtils.StrToInt(Value.get_Values(Value[0]));
         FPrioritySchedule.Assign(Value);
      }
      // Sorting before the Objects slots are filled matters because GetUsage scans the entries in
      // list order and takes the first one whose name is not below the usage count.
      FPrioritySchedule.CustomSort(ActnMan.PrioritySort);
      int last = FPrioritySchedule.Count - 1;
      int i = 0;
      if (last >= i) {
        last = last + 1;
        do {
          TStringList schedule = FPrioritySchedule;
          // Each entry's integer is cached in its Objects slot, so GetUsage can cast it back with
          // (int) instead of parsing strings on every call. The loop covers indexes 0 to Count-1
          // and is skipped for an empty list.
          schedule.set_Objects(i, (object)SysUtils.StrToInt(schedule.get_Values(FPrioritySchedule[i])));
          i = i + 1;
        }
        while (i != last);
      }
    }
    /// <summary>
    ///   Determines if the priority schedule is stored.
    /// </summary>
    /// <returns>The result.</returns>
    internal bool IsPriorityScheduleStored() {
      bool Result;
      string s = FPrioritySchedule.Text;
      // The schedule is persisted only when its text differs from cDefaultSchedule, ignoring case.
      // A schedule equal to the default is not written, because the constructor rebuilds it
      // anyway.
      Result = string.Compare(ActnMan.cDefaultSchedule, s, true) != 0;
      return Result;
    }
    /// <summary>
    ///   Sets linked action lists.
    /// </summary>
    /// <param name="Value">The value to set.</param>
    internal void SetLinkedActionLists([In] TActionListCollection Value) {
      // The collection is created on demand and owned by this manager; Assign then copies Value's
      // entries into it.
      if (FLinkedActionLists == null) {
        FLinkedActionLists = new TActionListCollection(this, TActionListItem.ActionListItemFactory.Instance);
      }
      FLinkedActionLists.Assign(Value);
    }
    /// <summary>
    ///   Determines if linked action lists are stored.
    /// </summary>
    /// <returns>The result.</returns>
    internal bool IsLinkedActionListsStored() {
      bool Result;
      // Tests the field first because the LinkedActionLists getter would allocate an empty
      // collection as a side effect.
      Result = FLinkedActionLists != null && LinkedActionLists.Count > 0;
      return Result;
    }
    /// <summary>
    ///   Determines if action bars are stored.
    /// </summary>
    /// <returns>The result.</returns>
    internal bool IsActionBarsStored() {
      bool Result;
      // Bars are written only when at least one exists.
      Result = ActionBars.Count > 0;
      return Result;
    }
    /// <summary>
    ///   Gets linked action lists.
    /// </summary>
    /// <returns>The result.</returns>
    internal TActionListCollection GetLinkedActionLists() {
      // Any read of LinkedActionLists leaves a non-null collection behind, and from then on
      // HasLinkedActionLists returns true.
      if (FLinkedActionLists == null) {
        FLinkedActionLists = new TActionListCollection(this, TActionListItem.ActionListItemFactory.Instance);
      }
      TActionListCollection result = FLinkedActionLists;
      return result;
    }
    /// <summary>
    ///   Gets the file name.
    /// </summary>
    /// <returns>The file name.</returns>
    [return: TFileName]
    internal string GetFileName() {
      string result = FFileName;
      return result;
    }
    /// <summary>
    ///   Reads style property.
    /// </summary>
    /// <param name="Reader">The reader to read from.</param>
    internal void ReadStyleProp(TReader Reader) {
      string s = Reader.ReadString();
      // An empty style name leaves Style unchanged.
      if (Elrevia.Delphi.Units.System.String_Compare(s, "") != 0) {
        try {
          // Finds the style by the name's position in ActionBarStyles. Assigning through Style
          // runs SetStyle, so the bars are rebuilt for that style.
          Style = ActnMan.ActionBarStyles[((TStringList)ActnMan.ActionBarStyles).IndexOf(s)];
        }
        catch (System.Exception obj) {
          // Stores the exception, unwrapping a non-CLS exception, where ExceptObject can read it.
          Elrevia.Delphi.Units.System.CurrentException = obj is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)obj).WrappedException : obj;
          // At design time a bad style name is reported and loading carries on. At run time the
          // exception propagates to whoever is reading the component.
          if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0) {
            if (Classes.ApplicationHandleException != null) {
              Classes.ApplicationHandleException(Elrevia.Delphi.Units.System.ExceptObject());
            }
             else {
              SysUtils.ShowException(Elrevia.Delphi.Units.System.ExceptObject(), System.IntPtr.Zero);
            }
          }
           else {
            throw;
          }
          // Clears the stored exception once it has been reported, so later code does not see it
          // as current.
          Elrevia.Delphi.Units.System.CurrentException = null;
        }
      }
    }
    /// <summary>
    ///   Writes style property.
    /// </summary>
    /// <param name="Writer">The writer to write to.</param>
    internal void WriteStyleProp(TWriter Writer) {
      TActionBarStyle bs;
      // When no style is set, the first registered style's name is written, so a name is written
      // even when Style is null.
      bs = Style != null ? Style : ActnMan.ActionBarStyles[0];
      Writer.WriteString(bs.GetStyleName());
    }
    /// <summary>
    ///   Sets style.
    /// </summary>
    /// <param name="Value">The value to set.</param>
    internal void SetStyle([In] TActionBarStyle Value) {
      // Setting the same style again rebuilds nothing and raises no event.
      if (!object.Equals(Style, Value)) {
        FStyle = Value;
        int last = ActionBars.Count - 1;
        int i = 0;
        if (last >= i) {
          last = last + 1;
          do {
            // Each bar control is rebuilt for the new style. A color map that is still the bar's
            // default map is cleared to null, while a map assigned by the user is kept.
            if (ActionBars[i].ActionBar != null) {
              ActionBars[i].ActionBar.RecreateControls();
              if (object.Equals(ActionBars[i].ActionBar.ColorMap, ActionBars[i].ActionBar.FDefaultColorMap)) {
                ActionBars[i].ActionBar.ColorMap = null;
              }
              // Repaints the bar after its controls and color map have changed.
              ActionBars[i].ActionBar.Invalidate();
            }
            i = i + 1;
          }
          while (i != last);
        }
        // Listeners run only after every bar has been rebuilt.
        if (FOnStyleChanged != null) {
          FOnStyleChanged(this);
        }
        if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0) {
          // At design time the designer is told that something changed.
          ActnMan.NotifyDesigner(null);
        }
      }
    }
    /// <summary>
    ///   Resets usage data of an action client.
    /// </summary>
    /// <param name="AClient">The client to change.</param>
    internal void ResetClientUsageData(TActionClient AClient) {
      if (AClient is TActionClientItem) {
        TActionClientItem item = (TActionClientItem)AClient;
        // With LastSession set to the current session count, GetUsage sees zero sessions since
        // last use. A usage count of zero puts the item in the first schedule entry whose name is
        // not below zero.
        item.UsageCount = 0;
        item.LastSession = ActionBars.SessionCount;
      }
    }
    /// <summary>
    ///   Sets the file name.
    /// </summary>
    /// <param name="Value">The value to set.</param>
    internal void SetFileName([TFileName] string Value) {
      // The field is written only when the name actually changes.
      if (Elrevia.Delphi.Units.System.String_Compare(Value, FFileName) != 0) {
        FFileName = Value;
      }
    }
    /// <summary>
    ///   Constructor.
    /// </summary>
    /// <param name="AOwner">The owner component.</param>
    public TCustomActionManager(Component AOwner) : base(AOwner) {
      TComponentHelper.set_FComponentStyle(this, TComponentHelper.get_FComponentStyle(this) & ~TComponentStyle.csInheritable);
      // CreateActionBars calls the virtual factory getters. No handler can be assigned yet, so a
      // subclass override or the default factories decide which collection type is built.
      FActionBars = CreateActionBars();
      FPrioritySchedule = new TStringList();
      // Loads the default schedule and caches its integers the same way SetPrioritySchedule does.
      // The text is not passed through PrioritySort here, so GetUsage scans it in its stored
      // order.
      FPrioritySchedule.Text = ActnMan.cDefaultSchedule;
      int last = FPrioritySchedule.Count - 1;
      int i = 0;
      if (last >= i) {
        last = last + 1;
        do {
          TStringList schedule = FPrioritySchedule;
          schedule.set_Objects(i, (object)SysUtils.StrToInt(schedule.get_Values(FPrioritySchedule[i])));
          i = i + 1;
        }
        while (i != last);
      }
      // A default style is chosen only at design time when not loading and when the style list
      // exists. During loading ReadStyleProp supplies the style, and at run time FStyle stays null
      // unless the stream sets it.
      if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0 && (TComponentHelper.get_ComponentState(this) & TComponentState.csLoading) == 0 && ActnMan.ActionBarStyles != null) {
        FStyle = ActnMan.ActionBarStyles[((TStringList)ActnMan.ActionBarStyles).IndexOf(ActnMan.DefaultActnBarStyle)];
      }
    }
    /// <summary>
    ///   Frees the owned objects.
    /// </summary>
    public override void Dispose() {
      // Disposed_ makes a second call do nothing.
      if (!Disposed_) {
        // Each owned object is freed and its field set to null through FreeAndNil on an
        // object-typed local, because the ref parameter is typed object.
        object schedule = FPrioritySchedule;
        SysUtils.FreeAndNil(ref schedule);
        FPrioritySchedule = schedule as TStringList;
        object bars = FActionBars;
        SysUtils.FreeAndNil(ref bars);
        FActionBars = bars as TActionBars;
        object defaultBars = FDefaultActionBars;
        SysUtils.FreeAndNil(ref defaultBars);
        FDefaultActionBars = defaultBars as TActionBars;
        // The linked-list collection exists only if it was ever read or assigned, hence the null
        // check.
        if (FLinkedActionLists != null) {
          object linkedLists = FLinkedActionLists;
          SysUtils.FreeAndNil(ref linkedLists);
          FLinkedActionLists = linkedLists as TActionListCollection;
        }
        // The base class is disposed only after this manager's own objects have been freed.
        base.Dispose();
        Disposed_ = true;
      }
    }
    /// <summary>
    ///   Changes client items.
    /// </summary>
    protected internal override void Change() {
      base.Change();
      // ActionBars is null before the constructor assigns it and after Dispose frees it, and in
      // those cases the walk over the client tree is skipped.
      if (ActionBars != null) {
        ActionBars.IterateClients(ActionBars, null);
      }
    }
    /// <summary>
    ///   Creates action bars.
    /// </summary>
    /// <returns>The result.</returns>
    protected internal TActionBars CreateActionBars() {
      // The collection type comes from GetActionBarsClass and its item type from
      // GetActionBarItemClass. Subclasses or the OnGetBarsClass and OnGetBarItemClass handlers can
      // replace either one.
      TActionBars Result = GetActionBarsClass().CreateInstance(this, (TCollectionItem.CollectionItemClass)GetActionBarItemClass()) as TActionBars;
      return Result;
    }
    /// <summary>
    ///   Define properties (filer abstraction).
    /// </summary>
    /// <param name="Filer">The current filer.</param>
    protected internal override void DefineProperties(TFiler Filer) {
      DefinePropertiesContext context;
      // The filer is placed in a context struct that StyleStored receives by ref.
      context.Filer = Filer;
      base.DefineProperties(context.Filer);
      // StyleName is streamed as a custom property with its own reader and writer, and StyleStored
      // decides whether it is written.
      context.Filer.DefineProperty("StyleName", ReadStyleProp, WriteStyleProp, StyleStored(this, ref context));
    }
    /// <summary>
    ///   Finds action client.
    /// </summary>
    /// <returns>The result.</returns>
    protected internal TActionClientItem FindActionClient(TContainedAction AnAction, [DefaultParameterValue(null)] TActionClientsCollection Clients) {
      TActionClientItem Result = null;
      // A null Clients starts the search at the top-level bars; recursive calls pass a child
      // collection instead.
      if (Clients == null) {
        Clients = ActionBars;
      }
      int last = Clients.Count - 1;
      int i = 0;
      if (last >= i) {
        last = last + 1;
        do {
          // The search is depth-first and tests an item before its children; the first match
          // anywhere ends every level of recursion through the breaks. Example: with bars A (child
          // X) and B, a search for X's action checks A, then X, and returns before reaching B.
          if (Clients[i] is TActionClientItem && object.Equals((Clients[i] as TActionClientItem).Action, AnAction)) {
            Result = Clients[i] as TActionClientItem;
            break;
          }
           else {
            if (Clients[i].HasItems) {
              // A subtree with no match returns null, and the loop then moves on to the next
              // sibling.
              Result = FindActionClient(AnAction,Clients[i].Items);
              if (Result != null) {
                break;
              }
            }
          }
          i = i + 1;
        }
        while (i != last);
      }
      return Result;
    }
    /// <summary>
    ///   Finds action bar.
    /// </summary>
    /// <returns>The result.</returns>
    protected internal TActionClient FindActionBar(TCustomActionBar ActionBar, [DefaultParameterValue(null)] TActionClientsCollection Clients) {
      TActionClient Result = null;
      // Defaults to the top-level bars when Clients is null, as FindActionClient does.
      if (Clients == null) {
        Clients = ActionBars;
      }
      int last = Clients.Count - 1;
      int i = 0;
      if (last >= i) {
        last = last + 1;
        do {
          // Matches on the bar control linked to each client rather than on actions, in the same
          // depth-first order as FindActionClient.
          if (object.Equals(Clients[i].ActionBar, ActionBar)) {
            Result = Clients[i];
            break;
          }
           else {
            if (Clients[i].HasItems) {
              Result = FindActionBar(ActionBar,Clients[i].Items);
              if (Result != null) {
                break;
              }
            }
          }
          i = i + 1;
        }
        while (i != last);
      }
      return Result;
    }
    /// <summary>
    ///   Finds a client.
    /// </summary>
    /// <param name="AClient">The client to find.</param>
    protected internal void FindClient(TActionClient AClient) {
      // While no match has been recorded, each client is passed to the compare procedure. After
      // the first hit, later clients are skipped, so the first match in walk order is kept. A null
      // client is still passed, and the compare procedures' type tests ignore it.
      if (AClient == null || FCompareProc == null || FFoundClient == null) {
        FCompareProc(AClient);
      }
    }
    /// <summary>
    ///   Gets action bars class.
    /// </summary>
    /// <returns>The result.</returns>
    [return: TAliasType(typeof(TActionBars.ActionBarsFactory))]
    protected internal virtual TActionBars.ActionBarsFactory GetActionBarsClass() {
      // Starts from the default factory and lets an OnGetBarsClass handler replace it through the
      // ref argument. If the handler sets null, the default is restored, so a handler cannot leave
      // the result null.
      TActionBars.ActionBarsFactory Result = TActionBars.ActionBarsFactory.Instance3;
      if (FOnGetBarsClass != null) {
        FOnGetBarsClass(this,ref Result);
      }
      if (Result == null) {
        Result = TActionBars.ActionBarsFactory.Instance3;
      }
      return Result;
    }
    /// <summary>
    ///   Gets action bar item class.
    /// </summary>
    /// <returns>The result.</returns>
    [return: TAliasType(typeof(TActionBarItem.ActionBarItemFactory))]
    protected internal virtual TActionBarItem.ActionBarItemFactory GetActionBarItemClass() {
      // Uses the same default, handler and null-fallback steps as GetActionBarsClass, here for bar
      // items.
      TActionBarItem.ActionBarItemFactory Result = TActionBarItem.ActionBarItemFactory.Instance;
      if (FOnGetBarItemClass != null) {
        FOnGetBarItemClass(this,ref Result);
      }
      if (Result == null) {
        Result = TActionBarItem.ActionBarItemFactory.Instance;
      }
      return Result;
    }
    /// <summary>
    ///   Gets action clients class.
    /// </summary>
    /// <returns>The result.</returns>
    [return: TAliasType(typeof(TActionClients.ActionClientsClassRef))]
    protected internal virtual TActionClients.ActionClientsClassRef GetActionClientsClass() {
      // Uses the same default, handler and null-fallback steps, here for the client collection
      // type.
      TActionClients.ActionClientsClassRef Result = TActionClients.ActionClientsClassRef.Instance;
      if (FOnGetClientsClass != null) {
        FOnGetClientsClass(this,ref Result);
      }
      if (Result == null) {
        Result = TActionClients.ActionClientsClassRef.Instance;
      }
      return Result;
    }
    /// <summary>
    ///   Determines if the item is used.
    /// </summary>
    /// <param name="AnItem">The item to check.</param>
    /// <returns>The result.</returns>
    protected internal virtual bool GetUsage(TActionClientItem AnItem) {
      bool Result;
      // A usage count of -1 marks an item as always used, and an empty schedule makes every item
      // used.
      Result = AnItem.UsageCount == -1 || PrioritySchedule.Count == 0;
      if (!Result) {
        // num is how many sessions have passed since the item was last used.
        int num = ActionBars.SessionCount - AnItem.LastSession;
        int I = 0;
        // Stops at the first entry whose name is not below the usage count. A count above every
        // name runs off the end, and the step below falls back to the last entry.
        for (;I < PrioritySchedule.Count && AnItem.UsageCount > SysUtils.StrToInt(PrioritySchedule.get_Names(I));I++) {
        }
        if (I == PrioritySchedule.Count) {
          I = I - 1;
        }
        // Example with entries named 0, 1 and 3 whose Objects hold 2, 4 and 6: a UsageCount of 2
        // passes 0 and 1 and stops at 3, giving a threshold of 6. An item last used 5 sessions ago
        // is used; one last used 6 sessions ago is not.
        Result = num < (int)PrioritySchedule.get_Objects(I);
      }
      return Result;
    }
    /// <summary>
    ///   Determines if linked action lists are present.
    /// </summary>
    /// <returns>The result.</returns>
    protected internal bool HasLinkedActionLists() {
      bool Result;
      // True once the collection exists, even when it is empty; reading LinkedActionLists is
      // enough to create it.
      Result = FLinkedActionLists != null;
      return Result;
    }
    /// <summary>
    ///   Loads action manager.
    /// </summary>
    protected internal override void Loaded() {
      // base.Loaded runs first. The rest is skipped while FLoading is set, because LoadFromStream
      // calls base.Loaded itself and sets up the bars on its own.
      base.Loaded();
      if (!FLoading) {
        // At run time an existing layout file replaces the streamed bars. At design time, or when
        // there is no file, the streamed bars are linked to their controls instead.
        if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0 && System.IO.File.Exists(FFileName)) {
          LoadFromFile(FFileName);
        }
         else {
          SetupActionBars(FActionBars);
        }
        if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) {
          // Each run-time load adds one session; GetUsage measures how old an item's last use is
          // in these sessions.
          ActionBars.FSessionCount++;
        }
        int last = ActionBars.Count - 1;
        int i = 0;
        if (last >= i) {
          last = last + 1;
          do {
            // Bars still on their default color map get null, following the same rule as SetStyle.
            if (ActionBars[i].ActionBar != null && object.Equals(ActionBars[i].ActionBar.ColorMap, ActionBars[i].ActionBar.FDefaultColorMap)) {
              ActionBars[i].ActionBar.ColorMap = null;
            }
            i = i + 1;
          }
          while (i != last);
        }
      }
    }
    /// <summary>
    ///   Loads menu.
    /// </summary>
    protected internal void LoadMenu(TActionClients Clients, TMenuItem AMenu) {
      int last = AMenu.Count - 1;
      int i = 0;
      TActionClientItem NewClient;
      if (last >= i) {
        last = last + 1;
        do {
          // Each menu item becomes a new client with the menu item's caption and action. Submenus
          // recurse into the new client's Items, so the menu tree is copied level by level.
          NewClient = Clients.Add();
          NewClient.Caption = AMenu[i].Caption;
          NewClient.Action = AMenu[i].Action as TContainedAction;
          if (NewClient.Action != null) {
            // The action is moved into this manager's list. A menu item with no action, or whose
            // action is not a TContainedAction, leaves Action null, and the move is skipped.
            NewClient.Action.ActionList = this;
          }
          if (AMenu[i].Count > 0) {
            LoadMenu(NewClient.Items,AMenu[i]);
          }
          i = i + 1;
        }
        while (i != last);
      }
    }
    /// <summary>
    ///   Called when the component is notified via a notification event.
    /// </summary>
    /// <param name="AComponent">The component to handle a notification for.</param>
    /// <param name="Operation">The operation to handle.</param>
    protected internal override void Notification(Component AComponent, TOperation Operation) {
      base.Notification(AComponent,Operation);
      // The first notification that arrives after the application has terminated saves the layout
      // to FFileName. FSaved keeps later notifications during shutdown from saving again.
      if (Forms.Application.Terminated && (FFileName != null && FFileName.Length > 0) && !FSaved) {
        SaveToFile(FFileName);
        FSaved = true;
      }
      // Removals are ignored while this manager itself is being destroyed.
      if (Operation == TOperation.opRemove && (TComponentHelper.get_ComponentState(this) & TComponentState.csDestroying) == 0) {
        if (AComponent is TContainedAction) {
          TActionClientItem FoundClient;
          // Deletes every client that references the removed action. The search restarts from the
          // top after each delete, because Delete shifts indexes and the tree may hold the action
          // more than once.
          FoundClient = FindActionClient(AComponent as TContainedAction, null);
          TList ActiveBarList = new TList();
          try {
            if (FoundClient != null) {
              while (FoundClient != null) {
                if (FoundClient.ActionClients.ParentItem.ActionBar != null) {
                  // Alignment is suspended on each affected bar while its items are deleted. A bar
                  // is added to the list once per deletion, so the EnableAlign calls below match
                  // the DisableAlign calls one for one.
                  FoundClient.ActionClients.ParentItem.ActionBar.DisableAlign();
                  ActiveBarList.Add(FoundClient.ActionClients.ParentItem.ActionBar);
                }
                FoundClient.ActionClients.Delete(FoundClient.Index);
                FoundClient = FindActionClient(AComponent as TContainedAction, null);
              }
            }
          }
          finally {
            // Runs in finally, so alignment is re-enabled even if a delete raises; the list is
            // freed afterwards.
            int last = ActiveBarList.Count - 1;
            int i = 0;
            if (last >= i) {
              last = last + 1;
              do {
                if (ActiveBarList[i] != null) {
                  (ActiveBarList[i] as TCustomActionBar).EnableAlign();
                }
                i = i + 1;
              }
              while (i != last);
            }
            ActiveBarList.Free();
          }
        }
         else {
          if (AComponent is TCustomActionBar) {
            TActionClient FoundBar;
            // A removed bar control is unlinked from its client in both the live and the default
            // bar collections. When DefaultActionBars is null, FindActionBar falls back to
            // ActionBars for the second search.
            FoundBar = FindActionBar(AComponent as TCustomActionBar, ActionBars);
            if (FoundBar != null) {
              FoundBar.FActionBar = null;
            }
            FoundBar = FindActionBar(AComponent as TCustomActionBar, DefaultActionBars);
            if (FoundBar != null) {
              FoundBar.FActionBar = null;
            }
          }
           else {
            if (AComponent is TCustomActionList && FLinkedActionLists != null) {
              // Scans the linked lists from the end and deletes only the first entry that points
              // at the removed list.
              int i = FLinkedActionLists.Count - 1;
              if (i >= 0) {
                do {
                  if (object.Equals(FLinkedActionLists[i].ActionList,AComponent)) {
                    FLinkedActionLists.Delete(i);
                    break;
                  }
                  i--;
                }
                while (i != -1);
              }
            }
          }
        }
      }
    }
    /// <summary>
    ///   Sets up action bars.
    /// </summary>
    /// <param name="ActionBars">The action bars to setup.</param>
    protected internal void SetupActionBars(TActionClientsCollection ActionBars) {
      if (ActionBars.Count != 0) {
        int last = ActionBars.Count - 1;
        int i = 0;
        if (last >= i) {
          last = last + 1;
          do {
            if (ActionBars[i].ActionBar != null) {
              // For each client with a bar control, hotkeys are recomputed across the whole
              // collection. The control is then linked back to its client, resized, realigned, and
              // given the client's visibility.
              ActionBars.InternalRethinkHotkeys(true);
              ActionBars[i].ActionBar.ActionClient = ActionBars[i];
              ActionBars[i].ActionBar.Resize();
              ActionBars[i].ActionBar.RequestAlign();
              ActionBars[i].ActionBar.Visible = ActionBars[i].Visible;
            }
            i = i + 1;
          }
          while (i != last);
        }
      }
    }
    /// <summary>
    ///   Sets the image list.
    /// </summary>
    /// <param name="Value">The value to set.</param>
    protected internal override void SetImages(TCustomImageList Value) {
      // Computed before base.SetImages, because afterwards Images already equals Value and the
      // change could not be detected. Nothing is recalculated during destruction.
      bool ImagesChanged = !object.Equals(Value, Images) && (TComponentHelper.get_ComponentState(this) & TComponentState.csDestroying) == 0;
      base.SetImages(Value);
      if (ImagesChanged) {
        int lastBar = ActionBars.Count - 1;
        int i = 0;
        int j;
        if (lastBar >= i) {
          lastBar = lastBar + 1;
          do {
            int lastItem = ActionBars[i].Items.Count - 1;
            j = 0;
            if (lastItem >= j) {
              lastItem = lastItem + 1;
              do {
                // This loop visits only each bar's direct Items, and bounds are recalculated only
                // for items that have a control.
                if (ActionBars[i].Items[j].Control != null) {
                  ActionBars[i].Items[j].Control.CalcBounds();
                }
                j = j + 1;
              }
              while (j != lastItem);
            }
            i = i + 1;
          }
          while (i != lastBar);
        }
      }
    }
    protected internal bool Loading {
      get {
        // True only while LoadFromStream is running.
        bool Result = FLoading;
        return Result;
      }
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetBarItemClass : TGetBarItemClassEvent property.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal TGetBarItemClassEvent get_OnGetBarItemClass() {
      // Synchronized on an instance method locks on this manager, so reads and writes of the
      // handler field are serialized.
      TGetBarItemClassEvent Result = FOnGetBarItemClass;
      return Result;
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetBarItemClass : TGetBarItemClassEvent property.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal void set_OnGetBarItemClass(TGetBarItemClassEvent Value) {
      FOnGetBarItemClass = Value;
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetBarItemClass : TGetBarItemClassEvent property.
    /// </summary>
    [Browsable(false)]
    protected internal event TGetBarItemClassEvent OnGetBarItemClass {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        // add replaces the stored handler instead of combining delegates, so the event holds at
        // most one handler. remove clears the handler only when given that same handler.
        set_OnGetBarItemClass(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        if (get_OnGetBarItemClass() == value) {
          set_OnGetBarItemClass(null);
        }
      }
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetBarsClass : TGetBarsClassEvent property.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal TGetBarsClassEvent get_OnGetBarsClass() {
      TGetBarsClassEvent Result = FOnGetBarsClass;
      return Result;
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetBarsClass : TGetBarsClassEvent property.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal void set_OnGetBarsClass(TGetBarsClassEvent Value) {
      FOnGetBarsClass = Value;
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetBarsClass : TGetBarsClassEvent property.
    /// </summary>
    [Browsable(false)]
    protected internal event TGetBarsClassEvent OnGetBarsClass {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        // Holds a single handler, with the same replace-on-add and match-on-remove rules as
        // OnGetBarItemClass.
        set_OnGetBarsClass(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        if (get_OnGetBarsClass() == value) {
          set_OnGetBarsClass(null);
        }
      }
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetClientsClass : TGetClientsClassEvent property.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal TGetClientsClassEvent get_OnGetClientsClass() {
      TGetClientsClassEvent Result = FOnGetClientsClass;
      return Result;
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetClientsClass : TGetClientsClassEvent property.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal void set_OnGetClientsClass(TGetClientsClassEvent Value) {
      FOnGetClientsClass = Value;
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetClientsClass : TGetClientsClassEvent property.
    /// </summary>
    [Browsable(false)]
    protected internal event TGetClientsClassEvent OnGetClientsClass {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        // Holds a single handler, with the same replace-on-add and match-on-remove rules.
        set_OnGetClientsClass(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        if (get_OnGetClientsClass() == value) {
          set_OnGetClientsClass(null);
        }
      }
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetClientItemClass : TGetClientItemClassEvent property.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal TGetClientItemClassEvent get_OnGetClientItemClass() {
      TGetClientItemClassEvent Result = FOnGetClientItemClass;
      return Result;
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetClientItemClass : TGetClientItemClassEvent property.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected internal void set_OnGetClientItemClass(TGetClientItemClassEvent Value) {
      FOnGetClientItemClass = Value;
    }
    /// <summary>
    ///   [GET/SET] The protected OnGetClientItemClass : TGetClientItemClassEvent property.
    /// </summary>
    [Browsable(false)]
    protected internal event TGetClientItemClassEvent OnGetClientItemClass {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        // Holds a single handler, with the same replace-on-add and match-on-remove rules.
        set_OnGetClientItemClass(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        if (get_OnGetClientItemClass() == value) {
          set_OnGetClientItemClass(null);
        }
      }
    }
    /// <summary>
    ///   Gets action client item class.
    /// </summary>
    /// <returns>The result.</returns>
    [return: TAliasType(typeof(TActionClientItem.ActionClientItemFactory))]
    public virtual TActionClientItem.ActionClientItemFactory GetActionClientItemClass() {
      // Uses the same default, handler and null-fallback steps as GetActionBarsClass, here for
      // client items.
      TActionClientItem.ActionClientItemFactory Result = TActionClientItem.ActionClientItemFactory.Instance;
      if (FOnGetClientItemClass != null) {
        FOnGetClientItemClass(this, ref Result);
      }
      if (Result == null) {
        Result = TActionClientItem.ActionClientItemFactory.Instance;
      }
      return Result;
    }
    /// <summary>
    ///   Adds an action.
    /// </summary>
    /// <returns>The result.</returns>
    public TActionClientItem AddAction(TCustomAction AnAction, TActionClient AClient, [DefaultParameterValue(true)] bool After) {
      TActionClientItem Result = null;
      // Returns null when AClient is null or belongs to no collection. Example: for AClient at
      // index 2, After true places the new item at 3; After false places it at 2 and moves AClient
      // to 3.
      if (AClient != null && AClient.Collection != null) {
        Result = AClient.Collection.Add() as TActionClientItem;
        Result.Index = AClient.Index + (After ? 1 : 0);
        Result.Action = AnAction;
      }
      return Result;
    }
    /// <summary>
    ///   Adds a category.
    /// </summary>
    /// <returns>The result.</returns>
    public TActionClientItem AddCategory(string ACategory, TActionClient AClient, [DefaultParameterValue(true)] bool After) {
      TActionClientItem Result = null;
      TContainedAction[] Actions = null;
      if (AClient != null) {
        // Collects the category's actions into one array, first from this manager and then from
        // each linked list in order.
        ActnMan.AddActions(ref Actions,this,ACategory);
        // Reading LinkedActionLists here creates the collection if it did not exist yet.
        int lastList = LinkedActionLists.Count - 1;
        int i = 0;
        if (lastList >= i) {
          lastList = lastList + 1;
          do {
            ActnMan.AddActions(ref Actions,LinkedActionLists[i].ActionList,ACategory);
            i = i + 1;
          }
          while (i != lastList);
        }
        // The item is created with no collection and only then given AClient's collection and
        // index, with the same placement rule as AddAction.
        Result = GetActionClientItemClass().CreateItem(null) as TActionClientItem;
        Result.Caption = ACategory;
        Result.Collection = AClient.Collection;
        Result.Index = AClient.Index + (After ? 1 : 0);
        int lastAction = (Actions != null ? Actions.Length : 0) - 1;
        i = 0;
        if (lastAction >= i) {
          lastAction = lastAction + 1;
          do {
            // Each collected action gets its own child item; a category with no actions yields an
            // item with no children.
            Result.Items.Add().Action = Actions[i];
            i = i + 1;
          }
          while (i != lastAction);
        }
        Result.Control.Enabled = true;
      }
      return Result;
    }
    /// <summary>
    ///   Adds separator.
    /// </summary>
    /// <returns>The result.</returns>
    public TActionClientItem AddSeparator(TActionClientItem AnItem, [DefaultParameterValue(true)] bool After) {
      TActionClientItem Result = null;
      if (AnItem != null && AnItem.ActionClients != null) {
        // The separator is created with no collection and placed in the parent item's Items, next
        // to AnItem by the same index rule as AddAction.
        Result = new TActionClientItem(null);
        Result.Caption = "|";
        Result.Collection = AnItem.ParentItem.Items;
        Result.Index = AnItem.Index + (After ? 1 : 0);
      }
      return Result;
    }
    /// <summary>
    ///   Copies the action bars, file name, images, priority schedule and linked action lists of another action manager.
    /// </summary>
    /// <param name="Source">The object to copy from.</param>
    public override void Assign(System.MarshalByRefObject Source) {
      // The base copy runs first; the manager-specific parts are copied only when Source is also a
      // manager.
      base.Assign(Source);
      if (Source is TCustomActionManager) {
        ActionBars.Assign((Source as TCustomActionManager).ActionBars);
        FileName = (Source as TCustomActionManager).FileName;
        // Images are copied into this manager's existing image list object, which changes that
        // list for everything else that uses it. With no list assigned, no images are copied.
        if (Images != null) {
          Images.Assign((Source as TCustomActionManager).Images);
        }
        PrioritySchedule.Assign((Source as TCustomActionManager).PrioritySchedule);
        // Checks Source's field so that reading its property does not create an empty collection
        // on it. When Source has none, this manager's linked lists stay as they were.
        if ((Source as TCustomActionManager).FLinkedActionLists != null) {
          LinkedActionLists.Assign((Source as TCustomActionManager).LinkedActionLists);
        }
      }
    }
    /// <summary>
    ///   Deletes action items.
    /// </summary>
    public void DeleteActionItems(params TCustomAction[] Actions) {
      int last = (Actions != null ? Actions.Length : 0) - 1;
      int i = 0;
      TActionClientItem Item;
      if (last >= i) {
        last = last + 1;
        do {
          // Only the first item found for each action is freed; further items with the same action
          // remain.
          Item = FindItemByAction(Actions[i]);
          if (Item != null) {
            Item.Free();
          }
          i = i + 1;
        }
        while (i != last);
      }
    }
    /// <summary>
    ///   Deletes an item.
    /// </summary>
    public void DeleteItem(string Caption) {
      FFoundClient = null;
      FCompareCaption = Caption;
      // FindItemByCaption sets FCompareCaption and clears FFoundClient itself. Only the first item
      // whose caption matches, ignoring case, is freed.
      TActionClientItem Item = FindItemByCaption(Caption);
      if (Item != null) {
        Item.Free();
      }
    }
    /// <summary>
    ///   Finds an item by caption.
    /// </summary>
    /// <returns>The result.</returns>
    public TActionClientItem FindItemByCaption(string ACaption) {
      // Sets the shared fields that FindItem relies on; a nested search would overwrite them.
      FCompareProc = CompareCaption;
      FCompareCaption = ACaption;
      TActionClientItem result = FindItem();
      return result;
    }
    /// <summary>
    ///   Finds an item by action.
    /// </summary>
    /// <returns>The result.</returns>
    public TActionClientItem FindItemByAction(TCustomAction Action) {
      // Sets the shared fields that FindItem relies on; a nested search would overwrite them.
      FCompareProc = CompareAction;
      FAction = Action;
      TActionClientItem result = FindItem();
      return result;
    }
    /// <summary>
    ///   Loads from file.
    /// </summary>
    public void LoadFromFile([In] string Filename) {
      // An exception while opening the file is not caught here and reaches the caller.
      TFileStream s = new TFileStream(Filename, ((ushort)(32)));
      try {
        try {
          LoadFromStream(s);
        }
        catch (System.Exception obj) {
          // A load failure is not passed on. The stream is released, the user is asked whether to
          // delete the file, and a result of 6 (Yes) deletes it.
          Elrevia.Delphi.Units.System.CurrentException = obj is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)obj).WrappedException : obj;
          object streamObject = s;
          // Freeing the stream before the dialog means the file is no longer held open when
          // DeleteFile runs; s becomes null for the finally block.
          SysUtils.FreeAndNil(ref streamObject);s = streamObject as TFileStream;
          if (Dialogs.MessageDlg(SysUtils.Format(Elrevia.Delphi.Units.System.LoadResString(typeof(Consts), "Elrevia.Vcl.Consts:SErrorLoadingFile"),new object[] {Filename}), TMsgDlgType.mtError, TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo, 0) == 6) {
            SysUtils.DeleteFile(Filename);
          }
          Elrevia.Delphi.Units.System.CurrentException = null;
        }
      }
      finally {
        object streamObject = s;
        SysUtils.FreeAndNil(ref streamObject);s = streamObject as TFileStream;
      }
    }
    /// <summary>
    ///   Loads from stream.
    /// </summary>
    public void LoadFromStream(TStream S) {
      TMemoryStream LStream = new TMemoryStream();
      // FLoading makes Loaded skip its file and session steps while the stream is read.
      FLoading = true;
      try {
        // Copies the current bars into a new DefaultActionBars before reading, which gives
        // ResetActionBar and the failure path a snapshot to restore.
        FDefaultActionBars = CreateActionBars();
        FDefaultActionBars.Assign(ActionBars);
        try {
          // The whole source stream is copied into memory and rewound, then read into this
          // component.
          LStream.LoadFromStream(S);
          LStream.Position = 0;
          LStream.ReadComponent(this);
          // base.Loaded is called directly rather than this class's Loaded, so this class's file
          // and session steps do not run here.
          base.Loaded();
          SetupActionBars(ActionBars);
        }
        catch (System.Exception obj) {
          Elrevia.Delphi.Units.System.CurrentException = obj is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)obj).WrappedException : obj;
          // On failure the bars are restored from the snapshot, and the exception is rethrown to
          // LoadFromFile or another caller.
          FActionBars.Assign(FDefaultActionBars);
          throw;
        }
      }
      finally {
        // Runs in finally, so FLoading is cleared and the memory stream freed whether or not the
        // load succeeded.
        FLoading = false;
        LStream.Free();
      }
    }
    /// <summary>
    ///   Resets an action bar.
    /// </summary>
    public void ResetActionBar(int Index) {
      // Does nothing until a stream load has created the snapshot; Index must be valid in both
      // collections.
      if (FDefaultActionBars != null) {
        // The bar control is detached before Assign and reattached afterwards. The item's settings
        // come from the snapshot, while the live control stays linked to it.
        TCustomActionBar CurrentBar = FActionBars[Index].ActionBar;
        FActionBars[Index].ActionBar = null;
        ((TCollection)FActionBars)[Index].Assign(((TCollection)FDefaultActionBars)[Index]);
        FActionBars[Index].ActionBar = CurrentBar;
      }
    }
    /// <summary>
    ///   Resets usage data.
    /// </summary>
    public void ResetUsageData() {
      // Resets usage data for every client in the tree.
      ActionBars.IterateClients(ActionBars,ResetClientUsageData);
    }
    /// <summary>
    ///   Writes the action manager to a file with a specified name.
    /// </summary>
    public void SaveToFile([In] string Filename) {
      this.State = TActionListState.asNormal;
      try {
        TStream s;
        // Relative names are resolved to a full path. A failure to resolve the path or open the
        // file reaches the outer catch, which shows an unable-to-save message.
        string CurrentDir = System.IO.Path.GetFullPath(Filename);
        s = new TFileStream(CurrentDir, ((ushort)(65535)));
        {
          try {
            try {
              // Errors raised by SaveToStream itself are swallowed with no message; only failures
              // to resolve the path or open the file are reported.
              SaveToStream(s);
            }
            catch (System.Exception obj) {
              Elrevia.Delphi.Units.System.CurrentException = obj is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)obj).WrappedException : obj;
              Elrevia.Delphi.Units.System.CurrentException = null;
            }
          }
          finally {
            s.Free();
          }
        }
      }
      catch (System.Exception obj) {
        Elrevia.Delphi.Units.System.CurrentException = obj is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)obj).WrappedException : obj;
        Dialogs.ShowMessage(Elrevia.Delphi.Units.System.LoadResString(typeof(Consts), "Elrevia.Vcl.Consts:SUnableToSaveSettings"));
        Elrevia.Delphi.Units.System.CurrentException = null;
      }
    }
    /// <summary>
    ///   Writes the action manager to the stream parameter.
    /// </summary>
    public void SaveToStream(TStream S) {
      TMemoryStream LStream = new TMemoryStream();
      try {
        // The component is written to memory first and copied to S only after that succeeds, so a
        // failed write leaves S untouched.
        LStream.WriteComponent(this);
        LStream.Position = 0;
        S.CopyFrom(LStream,LStream.Size);
      }
      finally {
        LStream.Free();
      }
    }
    /// <summary>
    ///   [GET/SET] The public ActionBars : TActionBars property.
    /// </summary>
    public TActionBars ActionBars {
      get {
        TActionBars Result = FActionBars;
        return Result;
      }
      [param: In]
      set {
        // The setter copies Value's contents rather than storing the reference.
        SetActionBars(value);
      }
    }
    /// <summary>
    ///   Determines if the ActionBars property is stored.
    /// </summary>
    public bool stored_ActionBars() {
      bool Result = IsActionBarsStored();
      return Result;
    }
    /// <summary>
    ///   [GET] The public DefaultActionBars : TActionBars property.
    /// </summary>
    [Browsable(false)]
    public TActionBars DefaultActionBars {
      get {
        TActionBars Result = FDefaultActionBars;
        return Result;
      }
    }
    /// <summary>
    ///   [GET/SET] The public LinkedActionLists : TActionListCollection property.
    /// </summary>
    public TActionListCollection LinkedActionLists {
      get {
        TActionListCollection Result = GetLinkedActionLists();
        return Result;
      }
      [param: In]
      set {
        SetLinkedActionLists(value);
      }
    }
    /// <summary>
    ///   Determines if the LinkedActionLists property is stored.
    /// </summary>
    public bool stored_LinkedActionLists() {
      bool Result = IsLinkedActionListsStored();
      return Result;
    }
    /// <summary>
    ///   [GET/SET] The public FileName : string property.
    /// </summary>
    [Browsable(false)]
    public string FileName {
      [return: TFileName]
      get {
        string Result = GetFileName();
        return Result;
      }
      [param: TFileName]
      set {
        SetFileName(value);
      }
    }
    /// <summary>
    ///   [GET/SET] The public Images : TCustomImageList property.
    /// </summary>
    [Browsable(false)]
    public TCustomImageList Images {
      get {
        TCustomImageList Result = base.Images;
        return Result;
      }
      set {
        base.Images = value;
      }
    }
    /// <summary>
    ///   [GET/SET] The public PrioritySchedule : TStringList property.
    /// </summary>
    public TStringList PrioritySchedule {
      get {
        TStringList Result = FPrioritySchedule;
        return Result;
      }
      [param: In]
      set {
        // The setter runs the validation and integer caching in SetPrioritySchedule.
        SetPrioritySchedule(value);
      }
    }
    /// <summary>
    ///   Determines if the PrioritySchedule property is stored.
    /// </summary>
    public bool stored_PrioritySchedule() {
      bool Result = IsPriorityScheduleStored();
      return Result;
    }
    /// <summary>
    ///   [GET/SET] The public Style : TActionBarStyle property.
    /// </summary>
    [Browsable(false)]
    public TActionBarStyle Style {
      get {
        TActionBarStyle Result = FStyle;
        return Result;
      }
      [param: In]
      set {
        // The setter runs SetStyle, which rebuilds every bar when the style changes.
        SetStyle(value);
      }
    }
    /// <summary>
    ///   [GET/SET] The public OnStyleChanged : TStyleChanged property.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TStyleChanged get_OnStyleChanged() {
      TStyleChanged Result = FOnStyleChanged;
      return Result;
    }
    /// <summary>
    ///   [GET/SET] The public OnStyleChanged : TStyleChanged property.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnStyleChanged(TStyleChanged Value) {
      FOnStyleChanged = Value;
    }
    /// <summary>
    ///   [GET/SET] The public OnStyleChanged : TStyleChanged property.
    /// </summary>
    [Browsable(false)]
    public event TStyleChanged OnStyleChanged {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        // Holds a single handler, with the same replace-on-add and match-on-remove rules as the
        // other events here.
        set_OnStyleChanged(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        if (get_OnStyleChanged() == value) {
          set_OnStyleChanged(null);
        }
      }
    }
    static TCustomActionManager() {
      // Runs ActnMan's static constructor, so its static fields are initialized before any manager
      // uses them.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ActnMan).TypeHandle);
    }
    /// <summary>
    ///   Determines whether the style name has to be written.
    /// </summary>
    private static bool StyleStored([In] TCustomActionManager Self, [In] ref DefinePropertiesContext context) {
      bool Result;
      // With an ancestor, the name is written only if this manager's style differs from the
      // ancestor's; with no ancestor, it is written only if a style is set. Example: on an
      // inherited form whose manager keeps the ancestor's style, nothing is written.
      Result = context.Filer.Ancestor != null && !object.Equals(Self.Style, (context.Filer.Ancestor as TCustomActionManager).Style) || context.Filer.Ancestor == null && Self.Style != null;
      return Result;
    }
  }
}
