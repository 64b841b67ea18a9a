/*
 * Grasshopper component that builds a bit-coded finger-joint object from sheet and joint inputs.
 * It clamps the ratio to [0.1, 10] and the bit count to [2, 20], then asks BidirectionalCode for
 * the number of possible tags and for that many fixed-length "0"/"1" tags. It optionally shuffles
 * the tags with a seeded Random and outputs a TabsCodeBar, the tag count and the tag texts. The
 * object receives the same shuffle flag and seed as the text list.
 */
using Grasshopper.Kernel;
using ELDEREX;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nautilus
{
    public class TabsCodeBarComponent : GH_Component
    {
        public TabsCodeBarComponent()
          : base("Finger Joint Bits", "FJBits",
              "Make Finger Joint similar to code bars with sort of binary code per edge, unique if the number of bars is chosen big enough",
              "Nautilus", "Make")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Thickness", "Th", "Sheet thickness", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Length", "TL", "Fnger Joint length", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Ratio", "R", "Ratio of length between tabs [0.1 10], if equal to 1, there is no code !", GH_ParamAccess.item, 2);
            // Whatever is entered here is clamped to [2, 20] in SolveInstance, so the table's
            // 20-bit entry is the largest reachable.
            pManager.AddIntegerParameter("nBits", "nB", "Number of bits, (nB,Possibilities)=(2,3)(3, 6)(4, 10)(5, 20)(6, 36)(7, 72)(8, 136)(9, 272)...(20, 524 800)", GH_ParamAccess.item, 8);
            pManager.AddBooleanParameter("Shuffle", "S", "If true, list bytes is shuffled, this could improve looking for high number of bits, so it doesn't end with 00000, 00001 ...", GH_ParamAccess.item, false);
            pManager.AddIntegerParameter("Seed", "s", "If shuffle is true, see for the random Shuffle", GH_ParamAccess.item, 1);

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("FingerObject", "Finger", "Instance of bit coded Finger Joints", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Possibilities", "nP", "Number of possibilities", GH_ParamAccess.item);
            pManager.AddTextParameter("CodesText", "T", "List of text codes", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double th = 1; DA.GetData(0, ref th);

            double length = 0.5; DA.GetData(1, ref length);
            // Traced through the clamp below, 0.05 becomes 0.1 and 15 becomes 10.
            double ratio = 2.0; DA.GetData(2, ref ratio);

            //Clamp ratio to [0.1, 10] to prevent too thin fingers and too long bars
            ratio = Math.Min(10.0, Math.Max(ratio, 0.1)); 

            // With the clamp that follows, an input of 25 becomes 20 and 1 becomes 2.
            int nb_bits= 8; DA.GetData(3, ref nb_bits);

            //Clamp number of bits to [2, 20]
            nb_bits = Math.Min(20, Math.Max(nb_bits,2));

            bool shuffle = true; DA.GetData(4, ref shuffle);

            int seed = 1; DA.GetData(5, ref seed);

            //Calculate result based on number of possibilities
            int Poss = BidirectionalCode.GetMaxPossibleTags(nb_bits);

            //Generate codes for Output
            var codes = BidirectionalCode.GenerateFixedLengthUniqueBidirectionalTags(Poss, nb_bits, "0", "1");
            
            //Shuffle codes
            if (shuffle) codes.Shuffle(new Random(seed));

            //Instanciate object for curve factory

            var TabCodeObj = new TabsCodeBar(ratio, nb_bits, shuffle, seed, length, th);

            //Set results

            DA.SetData(0, TabCodeObj);
            // Poss is also the count passed to the tag generator, so it sizes the list on output
            // 2.
            DA.SetData(1, Poss);
            // When shuffle is true, this list is in the order Shuffle left it. Because Random is
            // seeded from the Seed input, the same seed gives the same Random sequence.
            DA.SetDataList(2, codes);
        }

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.tabs_bits;

        /// <summary>
        /// Grasshopper uses this fixed GUID to match saved component instances, so it must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2BA36829-8FE9-46F7-BAB1-A1CB1DA2F905");
    }
}
