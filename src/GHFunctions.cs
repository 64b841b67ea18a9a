/*
 * Builds the canvas controls that feed a Grasshopper component and wires them to it. Most static
 * methods here create a source object, such as a dropdown value list, number slider, digit
 * scroller, toggle, button, colour swatch, graph mapper, gradient or text panel. Each one places
 * that object on the canvas, adds it to the document, connects it to the input at the given index
 * and makes that input collect data at once. All placement uses one formula: x is 250 units left
 * of the component's pivot (300 for the driver list), and y is the pivot's y plus 20 units per
 * index minus the caller's offset. The methods keep no state between calls. A final pair tests
 * whether an object is a gradient control and attaches a panel to an output that has no
 * recipients.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;


namespace Nautilus
{
    /// <summary>
    /// The helpers are static, so the component and document are passed in on every call. The
    /// methods never assign to their ref parameters, so the caller's variables hold the same
    /// objects afterwards. Every input helper adds its new object to the document before it reads
    /// Component.Params.Input[index]. So an index outside the input list throws only after that
    /// object is already in the document.
    /// </summary>
    public class InputTools
    {
        //SELECT DISTANCE TYPE: ------------------------------------------------
        public static void DistanceType(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            // Four distance choices in a dropdown. The attributes are created right after the list
            // mode because the pivot below is stored on the attributes, and they must exist before
            // it can be set.
            GH_ValueList valueList2 = new GH_ValueList();
            valueList2.ListMode = GH_ValueListMode.DropDown;
            valueList2.CreateAttributes();
            // Position example: with the component pivot at (500, 100), index 2 and offset 30, x
            // is 500 - 250 = 250 and y is 100 + 40 - 30 = 110. Each further input index moves the
            // control 20 units further along y.
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList2.Attributes.Pivot = ObjPosition;
            // Clearing first means the dropdown ends up with only the items added below, whatever
            // a new value list starts with.
            valueList2.ListItems.Clear();

            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            // Each item pairs a shown name with an expression string. The input receives the
            // evaluated expression, so picking Manhattan sends the number 1, not the word.
            lst.Add(new GH_ValueListItem("Euclidian", "0"));
            lst.Add(new GH_ValueListItem("Manhattan", "1"));
            lst.Add(new GH_ValueListItem("Chebyshev", "2"));
            lst.Add(new GH_ValueListItem("Minkowski", "3"));
            valueList2.ListItems.AddRange(lst);

            // The document's update flag is passed as false, and int.MaxValue is given as the
            // insertion index, the largest one possible.
            GrasshopperDocument.AddObject(valueList2, false, int.MaxValue);
            // Making the value list a source of the input at this index is what lets the dropdown
            // drive that input.
            Component.Params.Input[index].AddSource(valueList2);
            // CollectData pulls the dropdown's current value into the input straight away, so the
            // component sees a value as soon as the control appears.
            Component.Params.Input[index].CollectData();

        }
        //SELECT PACKING HINTS: ------------------------------------------------
        public static void PackingHints(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList2 = new GH_ValueList();
            valueList2.ListMode = GH_ValueListMode.DropDown;
            valueList2.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList2.Attributes.Pivot = ObjPosition;
            valueList2.ListItems.Clear();

            // Eight packing choices, numbered 0 to 7 in the order shown. Building, clearing,
            // placing and wiring follow the same order as in DistanceType.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("FindBest", "0"));
            lst.Add(new GH_ValueListItem("TryByHeight", "1"));
            lst.Add(new GH_ValueListItem("TryByWidth", "2"));
            lst.Add(new GH_ValueListItem("MostlySquared", "3"));
            lst.Add(new GH_ValueListItem("TryByArea", "4"));
            lst.Add(new GH_ValueListItem("TryByPathologicalMultiplier", "5"));
            lst.Add(new GH_ValueListItem("TryByPerimeter", "6"));
            lst.Add(new GH_ValueListItem("UnusualSizes", "7"));
            valueList2.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList2, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList2);
            Component.Params.Input[index].CollectData();

        }

        //SELECT ALEC JACOBSON'S TREE MODELS: ------------------------------------------------
        public static void AlecJacobsonList(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList2 = new GH_ValueList();
            valueList2.ListMode = GH_ValueListMode.DropDown;
            valueList2.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList2.Attributes.Pivot = ObjPosition;
            valueList2.ListItems.Clear();

            // The twenty-four model names map to 0 through 23 in list order, so the input receives
            // a model's position in this list. Inserting a name in the middle would renumber every
            // name after it.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Alligator", "0"));
            lst.Add(new GH_ValueListItem("Armadillo", "1"));
            lst.Add(new GH_ValueListItem("Beast", "2"));
            lst.Add(new GH_ValueListItem("Bettle", "3"));
            lst.Add(new GH_ValueListItem("Bettle alt", "4"));
            lst.Add(new GH_ValueListItem("Bimba", "5"));
            lst.Add(new GH_ValueListItem("Cheburashka", "6"));
            lst.Add(new GH_ValueListItem("Cow", "7"));
            lst.Add(new GH_ValueListItem("Fandisk", "8"));
            lst.Add(new GH_ValueListItem("Happy Buddha", "9"));
            lst.Add(new GH_ValueListItem("Homer", "10"));
            lst.Add(new GH_ValueListItem("Horse", "11"));
            lst.Add(new GH_ValueListItem("Igea", "12"));
            lst.Add(new GH_ValueListItem("Lucy", "13"));
            lst.Add(new GH_ValueListItem("Max Planck", "14"));
            lst.Add(new GH_ValueListItem("Nefertiti", "15"));
            lst.Add(new GH_ValueListItem("Ogre", "16"));
            lst.Add(new GH_ValueListItem("Rocker Arm", "17"));
            lst.Add(new GH_ValueListItem("Spot", "18"));
            lst.Add(new GH_ValueListItem("Stanford Bunny", "19"));
            lst.Add(new GH_ValueListItem("Suzanne", "20"));
            lst.Add(new GH_ValueListItem("Teapot", "21"));
            lst.Add(new GH_ValueListItem("XYZ Dragon", "22"));
            lst.Add(new GH_ValueListItem("Woody/Gingerbread Man", "23"));
            valueList2.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList2, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList2);
            Component.Params.Input[index].CollectData();

        }

        //SELECT COLOUR SWATCH: ------------------------------------------------
        public static void Swatch(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset, System.Drawing.Color color)
        {
            // The swatch itself becomes the source, so there is no item list. The caller's colour
            // is set as the swatch colour before the attributes exist.
            GH_ColourSwatch swatchObj = new GH_ColourSwatch();
            float x = (float)Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            swatchObj.SwatchColour = color;
            // Attributes are created after the colour and before the pivot, since the pivot is
            // stored on them.
            swatchObj.CreateAttributes();
            swatchObj.Attributes.Pivot = ObjPosition;
            // ExpireLayout makes the attributes recompute their bounds around the new pivot.
            swatchObj.Attributes.ExpireLayout();

            GrasshopperDocument.AddObject(swatchObj, false, int.MaxValue);
            Component.Params.Input[index].AddSource(swatchObj);
            Component.Params.Input[index].CollectData();

        }
        //SELECT GRAPH MAPPER: ------------------------------------------------
        public static void GraphMapper(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            //GRAPH MAPPER
            GH_GraphMapper objDrag = new GH_GraphMapper();
            // The position is computed first but applied only after both the graph mapper and its
            // panel are in the document.
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            // The graph mapper is added and wired to the input before its own source exists. The
            // finished chain runs from the panel into the graph mapper and then into the component
            // input.
            GrasshopperDocument.AddObject(objDrag, false, int.MaxValue);
            Component.Params.Input[index].AddSource(objDrag);

            GH_Panel panelObj1 = new GH_Panel();
            // The panel's text 2 is the value the graph mapper receives as its input.
            panelObj1.UserText = "2";
            GrasshopperDocument.AddObject(panelObj1, false, int.MaxValue);
            objDrag.AddSource(panelObj1);
            // The graph mapper collects from the panel here, and the component input collects from
            // the graph mapper last, so collection follows the chain from its start to its end.
            objDrag.CollectData();

            //Set Positions
            panelObj1.Attributes.Pivot = ObjPosition;
            // The panel and the graph mapper get the same pivot, so they start at one spot on the
            // canvas. There is no CreateAttributes call for either object, so the attributes set
            // here are the ones they got when added to the document.
            objDrag.Attributes.Pivot = ObjPosition;

            Component.Params.Input[index].CollectData();
        }

        //SELECT GRADIENT: ------------------------------------------------
        public static void Gradient(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            // A gradient control is a component with its own outputs. That is why the input is
            // wired to its first output parameter and not to the object itself.
            GH_GradientControl objGradient = new GH_GradientControl();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);

            GrasshopperDocument.AddObject(objGradient, false, int.MaxValue);
            Component.Params.Input[index].AddSource(objGradient.Params.Output[0]);
            // The pivot is set after AddObject with no CreateAttributes call, so it is stored on
            // the attributes the object got when it was added to the document.
            objGradient.Attributes.Pivot = ObjPosition;
            Component.Params.Input[index].CollectData();
        }
        //SELECT TOGGLE BUTTON: ------------------------------------------------
        public static void ToggleButton(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset, bool state)
        {
            GH_BooleanToggle booleanObject = new GH_BooleanToggle();
            float x = (float)Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            // The caller's state is the toggle's starting value, so the input sees true or false
            // as soon as it collects below.
            booleanObject.Value = state;
            booleanObject.CreateAttributes();
            booleanObject.Attributes.Pivot = ObjPosition;
            // ExpireLayout refreshes the toggle's bounds after the pivot change, before the toggle
            // goes into the document.
            booleanObject.Attributes.ExpireLayout();
            GrasshopperDocument.AddObject(booleanObject, false, int.MaxValue);

            Component.Params.Input[index].AddSource(booleanObject);
            Component.Params.Input[index].CollectData();
        }

        //SELECT BUTTON FOR OBJECTS: ------------------------------------------------
        public static void Button(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            // The button keeps its default settings; only its position and its wire to the input
            // are set here.
            GH_ButtonObject buttonObject = new GH_ButtonObject();
            float x = (float)Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            buttonObject.CreateAttributes();
            buttonObject.Attributes.Pivot = ObjPosition;
            buttonObject.Attributes.ExpireLayout();
            GrasshopperDocument.AddObject(buttonObject, false, int.MaxValue);
            Component.Params.Input[index].AddSource(buttonObject);
            Component.Params.Input[index].CollectData();
        }

        //SELECT GENERIC LIST: ------------------------------------------------
        public static void List(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float yposition, List<string> list)
        {

            // A dropdown built from the caller's strings. Here yposition does the job that offset
            // does in the other helpers.
            GH_ValueList valueList2 = new GH_ValueList();
            valueList2.ListMode = GH_ValueListMode.DropDown;
            valueList2.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            // The row gap is an int here, but it adds to y exactly as the float gap does
            // elsewhere; index 3 gives 60 either way.
            int rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - yposition;
            PointF ObjPosition = new PointF(x, y);
            valueList2.Attributes.Pivot = ObjPosition;
            valueList2.ListItems.Clear();

            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            // Each item's value is its position. For the list A, B, C the dropdown sends 0, 1 and
            // 2, so repeated strings still send different numbers. An empty list gives a dropdown
            // with no items, and a null list throws here, before anything is added to the
            // document.
            for (int i = 0; i < list.Count; i++)
            {
                lst.Add(new GH_ValueListItem(list[i], i.ToString()));
            }
            valueList2.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList2, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList2);
            Component.Params.Input[index].CollectData();

        }

        //1) SELECT HORIZONTAL DISTRIBUTION: ------------------------------------------------
        public static void SelectHorizontalAligment(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList1 = new GH_ValueList();
            valueList1.ListMode = GH_ValueListMode.DropDown;
            valueList1.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList1.Attributes.Pivot = ObjPosition;
            valueList1.ListItems.Clear();

            // Three horizontal choices, with Centered sent as 0 and Left and Right as 1 and 2.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Centered", "0"));
            lst.Add(new GH_ValueListItem("Left", "1"));
            lst.Add(new GH_ValueListItem("Right", "2"));
            valueList1.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList1, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList1);
            Component.Params.Input[index].CollectData();

        }

        //2) SELECT VERTICAL DISTRIBUTION: ------------------------------------------------
        public static void SelectVerticalAligment(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList1 = new GH_ValueList();
            valueList1.ListMode = GH_ValueListMode.DropDown;
            valueList1.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            int rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList1.Attributes.Pivot = ObjPosition;
            valueList1.ListItems.Clear();

            // This mirrors the horizontal choice, with Top and Bottom in place of Left and Right,
            // so both inputs use the numbers 0 to 2 for matching positions.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Centered", "0"));
            lst.Add(new GH_ValueListItem("Top", "1"));
            lst.Add(new GH_ValueListItem("Bottom", "2"));
            valueList1.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList1, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList1);
            Component.Params.Input[index].CollectData();

        }

        //5) SELECT TYPE OF TSP SOLUTION: ------------------------------------------------
        public static void SelectTspMethod(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList1 = new GH_ValueList();
            valueList1.ListMode = GH_ValueListMode.DropDown;
            valueList1.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList1.Attributes.Pivot = ObjPosition;
            valueList1.ListItems.Clear();

            // Six edge selection rules, sent as 0 to 5 in list order.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("First Edges", "0"));
            lst.Add(new GH_ValueListItem("Last Edges", "1"));
            lst.Add(new GH_ValueListItem("Random Edges", "2"));
            lst.Add(new GH_ValueListItem("Shortest Edges", "3"));
            lst.Add(new GH_ValueListItem("Farthest Edges", "4"));
            lst.Add(new GH_ValueListItem("Lowest Edges", "5"));
            valueList1.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList1, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList1);
            Component.Params.Input[index].CollectData();

        }

        //6) SELECT TYPE OF ARCH GENERATION: ------------------------------------------------
        public static void SelectArchDimension(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList1 = new GH_ValueList();
            valueList1.ListMode = GH_ValueListMode.DropDown;
            valueList1.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList1.Attributes.Pivot = ObjPosition;
            valueList1.ListItems.Clear();

            // The input receives 0, 1 or 2 to say whether angle, height or radius defines the
            // arch.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Arch defined by angle", "0"));
            lst.Add(new GH_ValueListItem("Arch defined by height", "1"));
            lst.Add(new GH_ValueListItem("Arch defined by radius", "2"));
            valueList1.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList1, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList1);
            Component.Params.Input[index].CollectData();

        }

        //7) SELECT TYPE OF ROOFS: ------------------------------------------------
        public static void SelectRoofType(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList1 = new GH_ValueList();
            valueList1.ListMode = GH_ValueListMode.DropDown;
            valueList1.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList1.Attributes.Pivot = ObjPosition;
            valueList1.ListItems.Clear();

            // The shown names contain colons and extra spaces, but only the numbers 0 to 2 reach
            // the input.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Round : Constant slope(sand)", "0"));
            lst.Add(new GH_ValueListItem("Butt  : Angular(roof)", "1"));
            lst.Add(new GH_ValueListItem("Square : Simple", "2"));
            valueList1.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList1, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList1);
            Component.Params.Input[index].CollectData();

        }

        //8) SELECT NUMBER SLIDER: ------------------------------------------------
        public static void Slider(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float yposition, double min, double max, int digits = 0, double value = 0)
        {
            // Minimum, maximum and decimal places are all set before the value. With digits left
            // at its default of 0 the slider carries whole numbers. The double-to-decimal casts
            // throw OverflowException for NaN, infinity or values beyond the decimal range.
            GH_NumberSlider number = new GH_NumberSlider();
            number.Slider.Minimum = (decimal)min;
            number.Slider.Maximum = (decimal)max;
            number.Slider.DecimalPlaces = digits;
            number.SetSliderValue((decimal)value);

            float x = (float)Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - yposition;
            PointF ObjPosition = new PointF(x, y);

            // The slider is added to the document before its pivot is set, so it already has
            // attributes to take the position.
            GrasshopperDocument.AddObject(number, false, int.MaxValue);
            number.Attributes.Pivot = ObjPosition;
            Component.Params.Input[index].AddSource(number);
            Component.Params.Input[index].CollectData();
        }

        //8) SELECT NUMBER SCROLLER: ------------------------------------------------
        public static void Scroller(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset, int decimalSpaces, int maxPower, double defaultValue, bool positiveOnly = false)
        {
            // Unlike the slider, the scroller has no maximum; its reach comes from the digit count
            // set below.
            GH_DigitScroller digitScroller = new GH_DigitScroller();
            digitScroller.Scroller.DecimalPlaces = decimalSpaces;
            // Digits is the total digit count, so maxPower digits are left before the decimal
            // point. For example, decimalSpaces 2 and maxPower 3 give five digits, three whole and
            // two decimal.
            digitScroller.Scroller.Digits = decimalSpaces + maxPower;
            digitScroller.Scroller.Value = (decimal)defaultValue;
            // The minimum is raised to zero only when positiveOnly is true; otherwise the scroller
            // keeps its own minimum.
            if (positiveOnly) digitScroller.Scroller.MinimumValue = decimal.Zero;

            float x = (float)Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);

            GrasshopperDocument.AddObject(digitScroller, false, int.MaxValue);
            digitScroller.Attributes.Pivot = ObjPosition;
            Component.Params.Input[index].AddSource(digitScroller);
            Component.Params.Input[index].CollectData();
        }
        //9) SELECT NUMBER SLIDER BETWEEN 0 AND 1: ------------------------------------------------
        public static void SliderZeroToOne(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset, double defaultValue)
        {
            // The range is fixed at 0 to 1 with four decimal places, so a default of 0.25 shows as
            // 0.2500 and the smallest step is 0.0001.
            GH_NumberSlider number = new GH_NumberSlider();
            number.SetSliderValue((decimal)defaultValue);
            number.Slider.Minimum = decimal.Zero;
            number.Slider.Maximum = decimal.One;
            number.Slider.DecimalPlaces = 4;
            float x = (float)Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);

            GrasshopperDocument.AddObject(number, false, int.MaxValue);
            number.Attributes.Pivot = ObjPosition;
            Component.Params.Input[index].AddSource(number);
            Component.Params.Input[index].CollectData();

        }

        //10) SELECT KERNEL TYPE ------------------------------------------------
        public static void SelectKernelType(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList = new GH_ValueList();
            valueList.ListMode = GH_ValueListMode.DropDown;
            valueList.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList.Attributes.Pivot = ObjPosition;
            valueList.ListItems.Clear();

            // Five kernel shapes, numbered 0 to 4 in list order.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Gaussian Kernel", "0"));
            lst.Add(new GH_ValueListItem("Square Kernel", "1"));
            lst.Add(new GH_ValueListItem("Triangle Kernel", "2"));
            lst.Add(new GH_ValueListItem("Epanechnikov Kernel", "3"));
            lst.Add(new GH_ValueListItem("Circle Kernel", "4"));
            valueList.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList);
            Component.Params.Input[index].CollectData();

        }

        //11) SELECT CENTER TYPE ------------------------------------------------
        public static void SelectCenterType(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList = new GH_ValueList();
            valueList.ListMode = GH_ValueListMode.DropDown;
            valueList.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList.Attributes.Pivot = ObjPosition;
            valueList.ListItems.Clear();

            // Three centre types, sent as 0, 1 and 2.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Circumcenter", "0"));
            lst.Add(new GH_ValueListItem("Centroid", "1"));
            lst.Add(new GH_ValueListItem("Incenter", "2"));
            valueList.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList);
            Component.Params.Input[index].CollectData();

        }

        //12) SELECT CURVE EXTENSION METHOD ------------------------------------------------
        public static void SelectCurveExtensionMethod(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList = new GH_ValueList();
            valueList.ListMode = GH_ValueListMode.DropDown;
            valueList.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList.Attributes.Pivot = ObjPosition;
            valueList.ListItems.Clear();

            // Line, Arc and Smooth map to 0, 1 and 2.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Line", "0"));
            lst.Add(new GH_ValueListItem("Arc", "1"));
            lst.Add(new GH_ValueListItem("Smooth", "2"));
            valueList.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList);
            Component.Params.Input[index].CollectData();

        }

        //13) SELECT OVERLAP METHOD ------------------------------------------------
        public static void SelectOverlappingMethod(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList = new GH_ValueList();
            valueList.ListMode = GH_ValueListMode.DropDown;
            valueList.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList.Attributes.Pivot = ObjPosition;
            valueList.ListItems.Clear();

            // Here the numbers do not follow the shown order. RTree, listed first, sends 1, Grid
            // sends 2 and the last entry sends 0, so a component reading this input gets 0 only
            // when the third item is picked.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("RTree", "1"));
            lst.Add(new GH_ValueListItem("Grid", "2"));
            lst.Add(new GH_ValueListItem("Field (could be long)", "0"));
            valueList.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList);
            Component.Params.Input[index].CollectData();

        }

        //14) SELECT SMOOTHNING METHOD ------------------------------------------------
        public static void SelectSmoothingMethod(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList = new GH_ValueList();
            valueList.ListMode = GH_ValueListMode.DropDown;
            valueList.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList.Attributes.Pivot = ObjPosition;
            valueList.ListItems.Clear();

            // Three weighting schemes, sent as 0 to 2 in list order.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Cotangent weighting", "0"));
            lst.Add(new GH_ValueListItem("Edge Length weighting", "1"));
            lst.Add(new GH_ValueListItem("Uniform weighting", "2"));
            valueList.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList);
            Component.Params.Input[index].CollectData();

        }
        //15) SELECT SINGLE STROKE FONT NAMES : ------------------------------------------------
        public static void SingleFontText(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            // This uses a text panel, not a dropdown. The panel's text holds four font names
            // separated by newline characters, and the panel itself becomes the input's source.
            GH_Panel panelValue = new GH_Panel();
            panelValue.UserText = "MecSoft_Font\nRhSS\nSLF\nRHN";

            float x = (float)Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            GrasshopperDocument.AddObject(panelValue, false, int.MaxValue);
            panelValue.Attributes.Pivot = ObjPosition;
            Component.Params.Input[index].AddSource(panelValue);
            Component.Params.Input[index].CollectData();
        }
        //16) SELECT UNIFORM DISTRIBUTION: ------------------------------------------------
        public static void SelectUniformDistribution(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList1 = new GH_ValueList();
            valueList1.ListMode = GH_ValueListMode.DropDown;
            valueList1.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList1.Attributes.Pivot = ObjPosition;
            valueList1.ListItems.Clear();

            // Four grid layouts, sent as 0 to 3 in list order.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Cubic Grid", "0"));
            lst.Add(new GH_ValueListItem("Cubic grid centered", "1"));
            lst.Add(new GH_ValueListItem("Orange Grid", "2"));
            lst.Add(new GH_ValueListItem("Hexagon grid", "3"));
            valueList1.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList1, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList1);
            Component.Params.Input[index].CollectData();

        }

        //17) SELECT TYPE OF SORT: ------------------------------------------------
        public static void SelectSortType(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList1 = new GH_ValueList();
            valueList1.ListMode = GH_ValueListMode.DropDown;
            valueList1.CreateAttributes();
            float x = Component.Attributes.Pivot.X - 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList1.Attributes.Pivot = ObjPosition;
            valueList1.ListItems.Clear();

            // Zero keeps the list order, and the two radius sorts differ only in sign: 1 for
            // ascending, -1 for descending. The axis sorts for X, Y and Z use 2, 3 and 4.
            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("No change of the order of the list", "0"));
            lst.Add(new GH_ValueListItem("Ascending Radius Sort", "1"));
            lst.Add(new GH_ValueListItem("Descending Radius Sort", "-1"));
            lst.Add(new GH_ValueListItem("X Sort", "2"));
            lst.Add(new GH_ValueListItem("Y Sort", "3"));
            lst.Add(new GH_ValueListItem("Z Sort", "4"));
            valueList1.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList1, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList1);
            Component.Params.Input[index].CollectData();

        }

        //18) SELECT TYPE OF DESIGN DRIVER: ------------------------------------------------
        public static void DriversList(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            GH_ValueList valueList1 = new GH_ValueList();
            valueList1.ListMode = GH_ValueListMode.DropDown;
            valueList1.CreateAttributes();
            // This list sits 300 units left of the component instead of 250, so it lies further
            // out than the other controls in the same row.
            float x = Component.Attributes.Pivot.X - 300;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            valueList1.Attributes.Pivot = ObjPosition;
            valueList1.ListItems.Clear();

            List<GH_ValueListItem> lst = new List<GH_ValueListItem>();
            lst.Add(new GH_ValueListItem("Random Maze", "0"));
            lst.Add(new GH_ValueListItem("Directional Maze", "1"));
            lst.Add(new GH_ValueListItem("Try to come back Maze", "2"));
            lst.Add(new GH_ValueListItem("Zig Zag", "3"));
            valueList1.ListItems.AddRange(lst);

            GrasshopperDocument.AddObject(valueList1, false, int.MaxValue);
            Component.Params.Input[index].AddSource(valueList1);
            Component.Params.Input[index].CollectData();

        }

        /// <summary>
        /// A type test: it returns true only for a gradient control, and false for any other object
        /// and for null.
        /// </summary>
        public static bool IsGradientComponent(IGH_DocumentObject obj) => obj is GH_GradientControl;

        /// <summary>
        /// Adds a panel that shows an output's data. It uses the same row formula as the input
        /// helpers, but plus 250 puts it to the right of the component.
        /// </summary>
        public static void SetPanelToOutput(ref IGH_Component Component, ref GH_Document GrasshopperDocument, int index, float offset)
        {
            
            GH_Panel panel = new GH_Panel();
            float x = Component.Attributes.Pivot.X + 250;
            float rowGap = index * 20;
            float y = (float)Component.Attributes.Pivot.Y + rowGap - offset;
            PointF ObjPosition = new PointF(x, y);
            // Only an output with no recipients gets a panel. Calling this again on an output that
            // already feeds something, such as a panel added earlier, adds nothing, and the panel
            // built above is left unused.
            if (Component.Params.Output[index].Recipients.Count == 0) { 
                GrasshopperDocument.AddObject(panel, false, int.MaxValue);   
                panel.Attributes.Pivot = ObjPosition;
                // Here the wire runs the other way from the input helpers: from the component's
                // output into the panel. The panel then collects at once to show the current data.
                panel.AddSource(Component.Params.Output[index]);
                panel.CollectData();
            }

        }

    }
}
