// Stand-in for Grasshopper's SDK (canvas widgets): each widget really feeds the inputs it is wired to.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Grasshopper.GUI.Base;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Graphs;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Special
{
    /// <summary>
    /// Canvas widgets here build their output from their own state each time VolatileData is read,
    /// without a solution.
    /// </summary>
    public enum GH_ValueListMode
    {
        CheckList,
        DropDown,
        Sequence,
        Cycle
    }

    public class GH_ValueListItem
    {
        public GH_ValueListItem(string name, string expression)
        {
            Name = name;
            Expression = expression;
        }

        public string Name { get; set; }

        public string Expression { get; set; }

        public bool Selected { get; set; }

        /// <summary>
        /// Only numbers that parse in invariant culture become GH_Number, and anything else becomes
        /// text with its quotes trimmed, whereas Grasshopper evaluates the expression, so "true"
        /// stays a string here.
        /// </summary>
        public IGH_Goo Value => double.TryParse(Expression, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
            ? new GH_Number(number)
            : (IGH_Goo)new GH_String(Expression.Trim('"'));
    }

    public abstract class GH_WidgetParam<T> : GH_Param<T> where T : class, IGH_Goo
    {
        protected abstract IEnumerable<IGH_Goo> Values { get; }

        public override GH_Structure<IGH_Goo> VolatileData
        {
            get
            {
                var data = new GH_Structure<IGH_Goo>();
                data.AppendRange(Values, new GH_Path(0));
                return data;
            }
        }
    }

    public class GH_NumberSlider : GH_WidgetParam<GH_Number>
    {
        public GH_SliderBase Slider { get; } = new GH_SliderBase();

        public bool SetSliderValue(decimal newValue)
        {
            Slider.Value = newValue;
            return true;
        }

        protected override IEnumerable<IGH_Goo> Values
        {
            get
            {
                var value = Math.Min(Slider.Maximum, Math.Max(Slider.Minimum, Math.Round(Slider.Value, Slider.DecimalPlaces)));
                yield return new GH_Number((double)value);
            }
        }
    }

    public class GH_DigitScroller : GH_WidgetParam<GH_Number>
    {
        public GH_DigitScrollerBase Scroller { get; } = new GH_DigitScrollerBase();

        protected override IEnumerable<IGH_Goo> Values
        {
            get { yield return new GH_Number((double)Math.Max(Scroller.MinimumValue, Math.Round(Scroller.Value, Scroller.DecimalPlaces))); }
        }
    }

    public class GH_ValueList : GH_WidgetParam<IGH_Goo>
    {
        public List<GH_ValueListItem> ListItems { get; } = new List<GH_ValueListItem>();

        public GH_ValueListMode ListMode { get; set; }

        public List<GH_ValueListItem> SelectedItems => ListItems.Where(i => i.Selected).ToList();

        public void SelectItem(int index)
        {
            for (var i = 0; i < ListItems.Count; i++)
            {
                ListItems[i].Selected = i == index;
            }
        }

        /// <summary>
        /// One item at most is output: the first selected item, or else the first in the list, even
        /// in CheckList mode, where Grasshopper outputs every checked item.
        /// </summary>
        protected override IEnumerable<IGH_Goo> Values
        {
            get
            {
                var chosen = SelectedItems.FirstOrDefault() ?? ListItems.FirstOrDefault();
                return chosen == null ? Enumerable.Empty<IGH_Goo>() : new[] { chosen.Value };
            }
        }
    }

    public class GH_BooleanToggle : GH_WidgetParam<GH_Boolean>
    {
        public bool Value { get; set; }

        protected override IEnumerable<IGH_Goo> Values
        {
            get { yield return new GH_Boolean(Value); }
        }
    }

    public class GH_ButtonObject : GH_WidgetParam<GH_Boolean>
    {
        public bool ButtonDown { get; set; }

        protected override IEnumerable<IGH_Goo> Values
        {
            get { yield return new GH_Boolean(ButtonDown); }
        }
    }

    public class GH_ColourSwatch : GH_WidgetParam<GH_Colour>
    {
        public Color SwatchColour { get; set; } = Color.White;

        protected override IEnumerable<IGH_Goo> Values
        {
            get { yield return new GH_Colour(SwatchColour); }
        }
    }

    public class GH_Panel : GH_Param<GH_String>
    {
        public string UserText { get; set; } = string.Empty;

        /// <summary>
        /// Unwired, the whole UserText goes out as one item, while Grasshopper can split panel text
        /// into one item per line.
        /// </summary>
        public override GH_Structure<IGH_Goo> VolatileData
        {
            get
            {
                if (Sources.Count > 0)
                {
                    return base.VolatileData;
                }
                var data = new GH_Structure<IGH_Goo>();
                data.Append(new GH_String(UserText), new GH_Path(0));
                return data;
            }
        }
    }

    public class GH_GraphMapper : GH_Param<GH_Number>
    {
        public IGH_Graph Graph { get; set; }

        public override GH_Structure<IGH_Goo> VolatileData
        {
            get
            {
                if (Graph == null)
                {
                    return base.VolatileData;
                }
                var mapped = new GH_Structure<IGH_Goo>();
                foreach (var path in base.VolatileData.Paths)
                {
                    mapped.AppendRange(base.VolatileData[path].Select(g => (IGH_Goo)new GH_Number(Graph.ValueAt(((GH_Number)g).Value))), path);
                }
                return mapped;
            }
        }
    }

    public class GH_GradientControl : GH_Component
    {
        /// <summary>
        /// Grasshopper's gradient component takes limits and parameters as inputs and outputs
        /// colours; this stub registers no inputs and outputs the GH_Gradient itself, wrapped in a
        /// GH_ObjectWrapper.
        /// </summary>
        public GH_GradientControl() : base("Gradient", "Gradient", "Colour gradient", "Params", "Input")
        {
            var output = new GradientOutput(this) { Name = "Gradient", NickName = "G", Access = GH_ParamAccess.item };
            output.Attributes = new GH_Attributes(output, Attributes);
            Params.Output.Add(output);
        }

        public GH_Gradient Gradient { get; set; } = GH_Gradient.GreyScale();

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
        }

        private class GradientOutput : GH_WidgetParam<IGH_Goo>
        {
            private readonly GH_GradientControl control;

            public GradientOutput(GH_GradientControl control)
            {
                this.control = control;
            }

            protected override IEnumerable<IGH_Goo> Values
            {
                get { yield return new GH_ObjectWrapper(control.Gradient); }
            }
        }
    }
}

namespace Grasshopper.Kernel.Graphs
{
    public interface IGH_Graph
    {
        double ValueAt(double t);
    }
}

namespace Grasshopper.GUI.Base
{
    public class GH_SliderBase
    {
        public decimal Minimum { get; set; } = 0m;

        public decimal Maximum { get; set; } = 1m;

        public int DecimalPlaces { get; set; } = 3;

        public decimal Value { get; set; } = 0.25m;
    }

    public class GH_DigitScrollerBase
    {
        public int DecimalPlaces { get; set; } = 3;

        public int Digits { get; set; } = 7;

        public decimal Value { get; set; }

        public decimal MinimumValue { get; set; } = decimal.MinValue;
    }
}

namespace Grasshopper.GUI.Gradient
{
    public class GH_Gradient
    {
        private readonly List<(double T, Color C)> grips = new List<(double, Color)>();

        public GH_Gradient()
        {
        }

        public GH_Gradient(IEnumerable<double> parameters, IEnumerable<Color> colours)
        {
            foreach (var (t, c) in parameters.Zip(colours, (t, c) => (t, c)))
            {
                AddGrip(t, c);
            }
        }

        public bool Linear { get; set; } = true;

        public int GripCount => grips.Count;

        public void AddGrip(double t, Color colour)
        {
            grips.Add((t, colour));
            grips.Sort((a, b) => a.T.CompareTo(b.T));
        }

        public Color ColourAt(double t)
        {
            if (grips.Count == 0)
            {
                return Color.Black;
            }
            if (t <= grips[0].T)
            {
                return grips[0].C;
            }
            for (var i = 1; i < grips.Count; i++)
            {
                if (t <= grips[i].T)
                {
                    var (t0, c0) = grips[i - 1];
                    var (t1, c1) = grips[i];
                    var f = t1 > t0 ? (t - t0) / (t1 - t0) : 1.0;
                    f = Linear ? f : f * f * (3 - 2 * f);
                    int Mix(int a, int b) => (int)Math.Round(a + (b - a) * f);
                    return Color.FromArgb(Mix(c0.A, c1.A), Mix(c0.R, c1.R), Mix(c0.G, c1.G), Mix(c0.B, c1.B));
                }
            }
            return grips[grips.Count - 1].C;
        }

        public static GH_Gradient GreyScale() => new GH_Gradient(new[] { 0.0, 1.0 }, new[] { Color.Black, Color.White });

        public static GH_Gradient EarthlyBrown() => new GH_Gradient(
            new[] { 0.0, 0.5, 1.0 },
            new[] { Color.FromArgb(94, 58, 30), Color.FromArgb(181, 136, 86), Color.FromArgb(242, 227, 201) });
    }
}
