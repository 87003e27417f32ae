// Stand-in for the fields and constructor of the missing half of the VCL.NET TComponentSite
// (Classes unit; the first-commit half is in 004 Vcl.Classes.cs): the site of a component, naming
// it and offering the components it owns as a container.
using System.Collections.Generic;
using System.ComponentModel;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public partial class TComponentSite
    {
        internal Component FComponent;
        internal Component FOwner;
        internal bool FDesignMode;
        internal string FName;
        /// <summary>The components that the sited component owns.</summary>
        internal List<Component> FComponents;

        public TComponentSite(Component AInstance, Component AOwner)
        {
            FComponent = AInstance;
            FOwner = AOwner;
            FName = TComponentHelper.GetName(AInstance);
            FDesignMode = TComponentHelper.StateOf(AInstance).Designing;
            FComponents = TComponentHelper.StateOf(AInstance).Components;
        }
    }
}
