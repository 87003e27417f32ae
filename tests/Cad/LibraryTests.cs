/*
 * Checks that a TUserData key/value store keeps its keys unique through add, change, rename and
 * delete, and that records assigned to a shape come back after the canvas is saved and the file is
 * loaded into a second canvas.
 */
using System.IO;
using CAD;
using Xunit;

namespace Tests.Cad
{
    /// <summary>Shape libraries (TLibManager) as LibManager keeps them and IxroLor uses them,
    /// and the user data a library shape carries.</summary>
    public class LibraryTests
    {
        [Fact]
        public void UserDataRecordsAreAddedChangedRenamedAndDeleted()
        {
            var data = new TUserData();
            Assert.True(data.AddKeyandValue("Owner", "Ann"));
            Assert.True(data.AddKeyandValue("Size", "3"));
            Assert.False(data.AddKeyandValue("Owner", "Bob"));   // keys are unique
            Assert.True(data.ChangeValueByKey("Size", "4"));
            // Renaming moves the value with the key, so the "4" set by the change is now read
            // under "Width".
            Assert.True(data.ReNameKey("Size", "Width"));
            Assert.Equal("4", data.GetValueByKey("Width"));
            Assert.True(data.DeleteRecordByKey("Owner"));
            // Only the renamed record is left, so it sits at index 0.
            Assert.Equal(1, data.GetCount());
            Assert.Equal("Width", data.GetKeyByNo(0));

            using (var h = new CadHost())
            {
                h.Rect("R", 10, 10, 50, 30);
                h.Cad.GetShapeByName("R").UserData.Assign(data);
                string file = CadHost.TempFile(".tcad");
                try
                {
                    h.Cad.SaveToFile(file);
                    // This second canvas has no owner and gets its shapes only from the file, so
                    // the value read back must have gone through the save.
                    var other = new DrawingCanvas(null);
                    other.LoadFromFile(file);
                    Assert.Equal("4", other.GetShapeByName("R").UserData.GetValueByKey("Width"));
                }
                finally { File.Delete(file); }
            }
        }
    }
}
