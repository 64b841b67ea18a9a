/*
 * Parses a text equation once with NCalc, in invariant culture, and checks in the constructor that
 * it uses only the given variables and the functions of the table, throwing ArgumentException
 * otherwise. Each thread gets its own Expression over the shared parsed tree with those functions
 * registered, so parallel callers do not share parameter values. Evaluate binds values to the
 * variables by position and returns every result, booleans included, as a double.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using NCalc;
using NCalc.Handlers;

namespace ELDEREX
{
    /// <summary>A function of named variables read from a text equation (e.g. "sin(x+t)+max(y;z)"), evaluated by NCalc.</summary>
    public class FunctionFromText
    {
        /// <summary>
        /// Semicolons separate function arguments, as in max(y;z), and built-in function names
        /// ignore case.
        /// </summary>
        private static readonly ExpressionConfiguration configuration = new ExpressionConfiguration(
            new LogicalExpressionParserOptions { ArgumentSeparator = ArgumentSeparator.Semicolon },
            new ExpressionEvaluationOptions { IgnoreCaseAtBuiltInFunctions = true }, false);

        // The functions the equation inputs list: +,-,*,/,% and these, arguments separated by ';'.
        private static readonly Dictionary<string, ExpressionFunction> functions = new Dictionary<string, ExpressionFunction>(StringComparer.OrdinalIgnoreCase)
        {
            ["asin"] = f => Math.Asin(Arg(f, 0)),
            ["acos"] = f => Math.Acos(Arg(f, 0)),
            ["atan"] = f => Math.Atan(Arg(f, 0)),
            ["sinh"] = f => Math.Sinh(Arg(f, 0)),
            ["sinhc"] = f => Arg(f, 0) == 0 ? 1.0 : Math.Sinh(Arg(f, 0)) / Arg(f, 0),
            ["cosh"] = f => Math.Cosh(Arg(f, 0)),
            ["tanh"] = f => Math.Tanh(Arg(f, 0)),
            ["log10"] = f => Math.Log10(Arg(f, 0)),
            ["sqrt"] = f => Math.Sqrt(Arg(f, 0)),
            ["cos"] = f => Math.Cos(Arg(f, 0)),
            ["sin"] = f => Math.Sin(Arg(f, 0)),
            ["sinc"] = f => Arg(f, 0) == 0 ? 1.0 : Math.Sin(Arg(f, 0)) / Arg(f, 0),
            ["tan"] = f => Math.Tan(Arg(f, 0)),
            ["exp"] = f => Math.Exp(Arg(f, 0)),
            ["sqr"] = f => Arg(f, 0) * Arg(f, 0),
            ["ln"] = f => Math.Log(Arg(f, 0)),
            ["log"] = f => f.Count > 1 ? Math.Log(Arg(f, 0), Arg(f, 1)) : Math.Log(Arg(f, 0)),
            ["abs"] = f => Math.Abs(Arg(f, 0)),
            ["trunc"] = f => Math.Truncate(Arg(f, 0)),
            ["ceil"] = f => Math.Ceiling(Arg(f, 0)),
            ["floor"] = f => Math.Floor(Arg(f, 0)),
            ["not"] = f => Arg(f, 0) == 0 ? 1.0 : 0.0,
            ["min"] = f => Math.Min(Arg(f, 0), Arg(f, 1)),
            ["max"] = f => Math.Max(Arg(f, 0), Arg(f, 1)),
            ["mod"] = f => Arg(f, 0) % Arg(f, 1),
            ["pow"] = f => Math.Pow(Arg(f, 0), Arg(f, 1)),
            ["si"] = f => Arg(f, 0) != 0 ? Arg(f, 1) : Arg(f, 2),
            ["if"] = f => Arg(f, 0) != 0 ? Arg(f, 1) : Arg(f, 2),
            ["hypoth"] = f => Math.Sqrt(Arg(f, 0) * Arg(f, 0) + Arg(f, 1) * Arg(f, 1)),
            ["atan2"] = f => Math.Atan2(Arg(f, 0), Arg(f, 1)),
        };

        private readonly string[] variables;
        private readonly LogicalExpression equation;
        /// <summary>
        /// One Expression per thread, since each holds the Parameters that Evaluate overwrites on
        /// every call.
        /// </summary>
        private readonly ThreadLocal<Expression> expressions;

        public FunctionFromText(string text, List<string> variables)
        {
            this.variables = variables.ToArray();
            try
            {
                // Parse errors are rethrown with the equation text, so the message tells which
                // input failed.
                equation = LogicalExpressionParser.Parse(text, configuration.Parsing, CultureInfo.InvariantCulture, CancellationToken.None);
            }
            catch (Exception e)
            {
                throw new ArgumentException("The equation \"" + text + "\" could not be read: " + e.Message, e);
            }
            expressions = new ThreadLocal<Expression>(() =>
            {
                var expression = new Expression(equation, configuration, new ExpressionContext(), CultureInfo.InvariantCulture, null);
                foreach (var function in functions)
                {
                    expression.Functions[function.Key] = function.Value;
                }
                return expression;
            });
            // Reading expressions.Value builds this thread's Expression now; a name outside the
            // variables, such as t in sin(x+t) with x, y, z, throws.
            var unknown = expressions.Value.GetParameterNames().Where(name => !this.variables.Contains(name)).ToList();
            if (unknown.Count > 0)
            {
                throw new ArgumentException("The equation \"" + text + "\" uses " + string.Join(", ", unknown) + ", not one of the variables " + string.Join(", ", this.variables));
            }
            // Checked against the table ignoring case, through its comparer, so an unknown call
            // fails here rather than at the first evaluation.
            var unknownFunctions = expressions.Value.GetFunctionNames().Where(name => !functions.ContainsKey(name)).ToList();
            if (unknownFunctions.Count > 0)
            {
                throw new ArgumentException("The equation \"" + text + "\" calls unknown function " + string.Join(", ", unknownFunctions));
            }
        }

        /// <summary>Value of the equation for the variables, in the order they were named.</summary>
        public double Evaluate(params double[] values)
        {
            var expression = expressions.Value;
            for (var i = 0; i < variables.Length; i++)
            {
                // Missing trailing values become 0 and extra ones are ignored: Evaluate(2) with x,
                // y, z sets x = 2, y = 0, z = 0.
                expression.Parameters[variables[i]] = i < values.Length ? values[i] : 0.0;
            }
            var result = expression.Evaluate();
            return result is bool b ? (b ? 1.0 : 0.0) : Convert.ToDouble(result, CultureInfo.InvariantCulture);
        }

        private static double Arg(FunctionData data, int index)
        {
            // Each call evaluates the argument again, so sinc, which reads it up to three times,
            // evaluates it each time.
            var value = data.Evaluate(index);
            return value is bool b ? (b ? 1.0 : 0.0) : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
