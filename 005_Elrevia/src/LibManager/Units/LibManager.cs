/*
 * Starts the program by initializing the application object, creating six forms in a fixed order,
 * storing each one in its unit's static field, and then entering the run loop.
 */
using System;
using MainFrm.Units;
using AboutFrm.Units;
using TurboOptionFrm.Units;
using RenameFrm.Units;
using UserDataFrm.Units;
using UserKeyAdd.Units;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace LibManager.Units 
{
	public sealed class LibManager
	{
		[STAThread]
		public static void Main()
		{
			// Main VCL application entry point.
			Forms.Application.Initialize();
			// CreateForm takes an object variable by reference, so each field is copied into an
			// object temporary and the created form is cast back with as, which would store null
			// if the result were not of the field's type.
			object temp1 = MainFrm.Units.MainFrm.MainForm;
			Forms.Application.CreateForm(MainFrm.TMainForm.MainFormFactory.Instance, ref temp1);
			MainFrm.Units.MainFrm.MainForm = temp1 as MainFrm.TMainForm;
			object temp2 = AboutFrm.Units.AboutFrm.AboutForm;
			Forms.Application.CreateForm(AboutFrm.TAboutForm.AboutFormFactory.Instance, ref temp2);
			AboutFrm.Units.AboutFrm.AboutForm = temp2 as AboutFrm.TAboutForm;
			object temp3 = TurboOptionFrm.Units.TurboOptionFrm.TurboOptionForm;
			Forms.Application.CreateForm(TurboOptionFrm.TTurboOptionForm.TurboOptionFormFactory.Instance, ref temp3);
			TurboOptionFrm.Units.TurboOptionFrm.TurboOptionForm = temp3 as TurboOptionFrm.TTurboOptionForm;
			object temp4 = RenameFrm.Units.RenameFrm.RenameForm;
			// The last three forms are created through a metaclass instance, while the first three
			// use a factory singleton.
			Forms.Application.CreateForm(RenameFrm.TRenameForm.MetaClass.MetaInstance, ref temp4);
			RenameFrm.Units.RenameFrm.RenameForm = temp4 as RenameFrm.TRenameForm;
			object temp5 = UserDataFrm.Units.UserDataFrm.UserDataForm;
			Forms.Application.CreateForm(UserDataFrm.TUserDataForm.MetaClass.MetaInstance, ref temp5);
			UserDataFrm.Units.UserDataFrm.UserDataForm = temp5 as UserDataFrm.TUserDataForm;
			object temp6 = UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm;
			Forms.Application.CreateForm(UserKeyAdd.TUserKeyAddForm.MetaClass.MetaInstance, ref temp6);
			UserKeyAdd.Units.UserKeyAdd.UserKeyAddForm = temp6 as UserKeyAdd.TUserKeyAddForm;
			// All six forms already exist and are stored in their fields by the time Run is
			// entered.
			Forms.Application.Run();
		}
	}
}
