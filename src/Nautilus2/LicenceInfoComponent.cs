/*
 * A Grasshopper component with no inputs that writes one text report about the licence state. It
 * asks SingletonLicence.Instance for the level, the expiry date, the public key file and the
 * licence key files, and checks on disk whether each file is present. It then appends the plugin
 * assembly name and version, the current user and machine names and the purchase text, and sets
 * the whole string on output 0. Afterwards it hands itself and its document to
 * InputTools.SetPanelToOutput, which is why the two fields are filled just before that call.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;

namespace Nautilus
{

    public class LicenceInfoComponent : GH_Component
    {

        GH_Document GrasshopperDocument;

        IGH_Component Component;

        public LicenceInfoComponent()
          : base("Nautilus Licence Information", "LicInfo",
                "Nautilus licence information, level of licence and date of validity",
                "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.septenary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Licence Information", "I", "Licence information", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            SingletonLicence instance = SingletonLicence.Instance;

            // Each entry starts with a newline, so the report opens with a blank line.
            string info = "\nLicence level for this user is :" + instance.GetLicenceLevel();
            // The expiry date is formatted with the "G" general date-and-time pattern of the ja-JP
            // culture, so it prints the same way whatever the machine's own culture is.
            info += "\nLicence expiration date is :" + instance.GetExpirationDate().ToString("G", new System.Globalization.CultureInfo("ja-JP")) + "\n";
            info += "\n";

            info += "\n";

            // File.Exists returns false rather than throwing for a missing, empty or invalid path,
            // so a bad path shows up as False in the report.
            info += "\nFile for public key exists :" + System.IO.File.Exists(instance.GetPublicKeyFile());
            info += "\nFile for public key is :" + instance.GetPublicKeyFile();
            // One exists/path pair is written for each licence key file, followed by a blank line.
            // An empty list adds nothing here.
            foreach (string lic in instance.GetKeyFiles())
            {
                info += "\nFile for licences exists :" + System.IO.File.Exists(lic);
                info += "\nFile for licences is :" + lic;
                info += "\n";

            }

            info += "\n";

            info += System.Reflection.Assembly.GetExecutingAssembly().GetName().Name.ToString() + "\n";
            info += "Version :" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            info += " ";
            // The current user and machine names are inserted so the report shows the values that
            // a licence request asks for.
            info += "If you want to buy a licence, you can send me an email to licences@plugin.example with a valid email, full name and your computer userName[" + Environment.UserName + "],MachineName[" + Environment.MachineName + "]\n";
            info += "Cost of licence : Level 1 is 100 € for 1000 days, half price for student and schools\n";
            info += "On request I can send you an Invoice, if so, please add your complet address\n";
            info += "On request via email, a 30 days evaluation Licence 1 could also be send, it works without need of user ,ame or computer name\n";



            // The output is set before SetPanelToOutput is called. That call receives output index
            // 0 and a further 0.
            DA.SetData(0, info);

            Component = this;
            GrasshopperDocument = OnPingDocument();
            InputTools.SetPanelToOutput(ref Component, ref GrasshopperDocument, 0, 0);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.LicenceInfoComponent;
            }
        }


        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("4E4530C4-925A-4E37-98CE-EA1D00782E21"); }
        }

    }
}
