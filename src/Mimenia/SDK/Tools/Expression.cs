using System;
using DynamicExpresso;
using UnityEngine;

namespace Mimenia.SDK.Tools
{
    /// <summary>
    /// A formula set in the inspector, such as "round(p / (1 + 0.1 * l)) * 30": + - * /, round,
    /// clamp and named arguments; every number is a double.
    /// </summary>
    [Serializable]
    public class Expression
    {
        private static readonly Interpreter interpreter = new Interpreter()
            .SetFunction("round", (Func<double, double>)Math.Round)
            .SetFunction("clamp", (Func<double, double, double, double>)Math.Clamp)
            .SetDefaultNumberType(DefaultNumberType.Double);

        [SerializeField]
        private string formula;

        public Expression(string formula)
        {
            this.formula = formula;
        }

        /// <summary>
        /// A named value for the formula.
        /// </summary>
        public struct Arg
        {
            public string name;
            public double value;

            public Arg(string name, double value)
            {
                this.name = name;
                this.value = value;
            }
        }

        public double Evaluate(params Arg[] args)
        {
            return (double)interpreter.Eval(formula, Array.ConvertAll(args, a => new Parameter(a.name, a.value)));
        }

        /// <summary>
        /// The result rounded to the nearest int.
        /// </summary>
        public int EvaluateToInt(params Arg[] args)
        {
            return (int)Math.Round(Evaluate(args));
        }
    }
}
