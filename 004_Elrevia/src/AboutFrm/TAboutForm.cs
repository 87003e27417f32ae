/*
 * Defines a form that closes when its image is clicked, plus a factory that lets the Elrevia VCL
 * layer create the form by type through either constructor.
 */
namespace AboutFrm
{
    using System.ComponentModel;
    using Elrevia.Delphi;
    using Elrevia.Vcl;

    public class TAboutForm : Elrevia.Vcl.TForm
    {
        public Elrevia.Vcl.TPanel Panel1;
        public Elrevia.Vcl.TImage Image1;
        public Elrevia.Vcl.TLabel Label1;

        public TAboutForm(Component AOwner) : base(AOwner)
        {
        }

        /// <summary>
        /// Tagged CreateNew. Dummy and flags are passed unchanged to the matching TForm
        /// constructor, and the factory's second CreateInstance overload calls this one.
        /// </summary>
        [TIdentifier("CreateNew")]
        public TAboutForm(Component AOwner, int Dummy = 0, Elrevia.Vcl.WriterFlags flags = default(Elrevia.Vcl.WriterFlags))
            : base(AOwner, Dummy, flags)
        {
        }

        public void Image1Click(object Sender)
        {
            this.Close();
        }

        /// <summary>
        /// Singleton factory that records TAboutForm's type handle and uses TForm's factory as its
        /// parent, so each CreateInstance overload returns a new TAboutForm.
        /// </summary>
        public class AboutFormFactory : Elrevia.Vcl.TForm.FormClassFactory
        {
            public static TAboutForm.AboutFormFactory Instance = new TAboutForm.AboutFormFactory();

            public AboutFormFactory()
            {
                FInstanceTypeHandle = typeof(TAboutForm).TypeHandle;
                FClassParent = Elrevia.Vcl.TForm.FormClassFactory.Instance;
            }

            public override object CreateInstance(Component AOwner)
            {
                return new TAboutForm(AOwner);
            }

            public override object CreateInstance(Component AOwner, int Dummy = 0, Elrevia.Vcl.WriterFlags flags = default(Elrevia.Vcl.WriterFlags))
            {
                return new TAboutForm(AOwner, Dummy, flags);
            }
        }
    }
}
