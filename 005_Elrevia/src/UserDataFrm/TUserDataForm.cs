/*
 * Lets the user edit key/value pairs in a value list editor and keeps the main form's
 * mUserDataRecords in step with it. Add and Insert open a modal key-entry dialog, put the entered
 * pair into the editor and resync. Delete removes the row last recorded by the cell-selection
 * handler. SynUserData copies editor rows into the records, and SetUserDataEditor fills the editor
 * from those records.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Vcl;
using Elrevia.Delphi;
using CAD;


namespace UserDataFrm
{
	/// <summary>
	/// Summary description for TUserDataForm.
	/// </summary>
	public class TUserDataForm : TForm
	{
		/// <summary>
		/// ShowModal must return this value for the entered pair to be used; any other result
		/// inserts nothing.
		/// </summary>
		private const int ModalOk = 1;

		public TUserDataForm(Component  AOwner) : base(AOwner)
		{
		}

		public TValueListEditor UserDataEditor;

		public TButton btnAdd;

		public TButton btnInsert;

		public TButton btnDelete;

		public TButton btnClose;

		/// <summary>
		/// Holds the row of the last selected cell. FormCreate sets it to -1, so Delete does
		/// nothing until a cell is selected.
		/// </summary>
		internal int Gbl_Row;

		public void btnAddClick(object  Sender)
		{
			UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm = new UserKeyAdd.TUserKeyAddForm(this);
			if (UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm.ShowModal() == ModalOk)
			{
				// Only the final argument (true here, false in btnInsertClick) differs between the
				// two handlers.
				UserDataEditor.InsertRow(UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm.KeyEdit.Text, UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm.ValueEdit.Text, true);
				this.SynUserData();
			}
			// The dialog is freed whether or not it was accepted.
			UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm.Free();
		}

		public void btnInsertClick(object  Sender)
		{
			UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm = new UserKeyAdd.TUserKeyAddForm(this);
			if (UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm.ShowModal() == ModalOk)
			{
				UserDataEditor.InsertRow(UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm.KeyEdit.Text, UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm.ValueEdit.Text, false);
				this.SynUserData();
			}
			UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm.Free();
		}

		public void btnDeleteClick(object  Sender)
		{
			try
			{
				// Row 0 is never deleted, and the editor must hold more than one row. Any
				// exception is ignored.
				if (Gbl_Row > 0 && UserDataEditor.RowCount > 1)
				{
					UserDataEditor.DeleteRow(Gbl_Row);
					this.SynUserData();
				}
			}
			catch (Exception)
			{
			}
		}

		public void btnCloseClick(object  Sender)
		{
			Close();
		}

		public void FormCreate(object  Sender)
		{
			Gbl_Row = -1;
		}

		public void UserDataEditorSelectCell(object  Sender, int ACol, int ARow, ref bool CanSelect)
		{
			Gbl_Row = ARow;
		}

		internal void SynUserData()
		{
			// Clears the records and rebuilds them from rows 1 through RowCount-1, so RowCount 3
			// copies rows 1 and 2.
			MainFrm.Units.MainFrm.MainForm.mUserDataRecords.ClearAll();
			int Loop_End = UserDataEditor.RowCount - 1;
			for (int Loop_Counter = 1; Loop_Counter <= Loop_End; Loop_Counter++)
			{
				MainFrm.Units.MainFrm.MainForm.mUserDataRecords.AddKeyandValue(UserDataEditor.get_Keys(Loop_Counter), UserDataEditor.get_Values(UserDataEditor.get_Keys(Loop_Counter)));
			}
		}

		public void SetUserDataEditor([In] TUserData us)
		{
			try
			{
				UserDataEditor.Strings.Clear();
			}
			catch (Exception)
			{
			}
			// The loop count comes from us, but each key and value is read by index from the main
			// form's records.
			int Loop_End = us.GetCount() - 1;
			for (int Loop_Counter = 0; Loop_Counter <= Loop_End; Loop_Counter++)
			{
				string Key = MainFrm.Units.MainFrm.MainForm.mUserDataRecords.GetKeyByNo(Loop_Counter);
				string Value = MainFrm.Units.MainFrm.MainForm.mUserDataRecords.GetValueByKey(Key);
				UserDataEditor.InsertRow(Key, Value, true);
			}
		}

		/// <summary>
		/// Class reference that lets the framework create this form by type.
		/// </summary>
		[ComVisible(false), CLSCompliant(false)]
		public class MetaClass : Elrevia.Vcl.TForm.FormClassFactory
		{
			public static TUserDataForm.MetaClass MetaInstance = new TUserDataForm.MetaClass();
			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TUserDataForm).TypeHandle;
				FClassParent = Elrevia.Vcl.TForm.FormClassFactory.Instance;
			}
			public override object CreateInstance(Component AOwner)
			{
				return new TUserDataForm(AOwner);
			}
		}
	}
}
