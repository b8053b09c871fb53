using System;
using System.Collections.Generic;
using System.Linq;

namespace SolviZa.DiagnosisUI.OfflineTestParametersControl
{
    /// <summary>
    /// One offline test setup: parameter names, default, executed and file values, and key figures.
    /// </summary>
    public class OfflineTestConfiguration : ICloneable, IEquatable<OfflineTestConfiguration>
    {
        /// <summary>
        /// Type of test e.g. Deadband.
        /// </summary>
        public int TestType { get; set; }

        /// <summary>
        /// Parameter names input by the user.
        /// </summary>
        public List<string> ParamNames { get; set; }

        /// <summary>
        /// Default configuration values for each test.
        /// </summary>
        public List<double> DefaultValues { get; set; }

        /// <summary>
        /// Test parameters used in test execution.
        /// </summary>
        public List<double> ExecutedValues { get; set; }

        /// <summary>
        /// Parameters for each test in the file.
        /// </summary>
        public List<double> FileValues { get; set; }

        /// <summary>
        /// File name of the performed test.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Names of the key figures.
        /// </summary>
        public List<string> KeyFigureNames { get; set; }

        /// <summary>
        /// Numeric values of the key figures.
        /// </summary>
        public List<double> KeyFigureValues { get; set; }

        /// <summary>
        /// Physical unit associated to associated numerical values. E.g. [bar].
        /// </summary>
        public string Unit { get; set; }


        #region Methods

        public object Clone()
        {
            // This is a shallow copy: the lists are shared with the source. All properties,
            // including FileName, FileValues and the key figures, are copied.
            var cloned = new OfflineTestConfiguration
            {
                TestType = TestType,
                ParamNames = ParamNames,
                DefaultValues = DefaultValues,
                ExecutedValues = ExecutedValues,
                FileValues = FileValues,
                FileName = FileName,
                KeyFigureNames = KeyFigureNames,
                KeyFigureValues = KeyFigureValues,
                Unit = Unit
            };

            return cloned;
        }

        /// <summary>
        /// Compares only TestType, ExecutedValues and KeyFigureValues. A null argument throws.
        /// </summary>
        public bool Equals(OfflineTestConfiguration other)
        {
            // True when exactly one side is null; such a pair is never equal.
            var exactlyOneIsNull = other.ExecutedValues == null && ExecutedValues != null ||
                            other.ExecutedValues != null && ExecutedValues == null;

            var bothAreNull = other.ExecutedValues == null && ExecutedValues == null;

            bool isEqual = other.TestType.Equals(TestType) &&
                                   (bothAreNull || !exactlyOneIsNull && other.ExecutedValues.SequenceEqual(ExecutedValues));

            if (isEqual)
            {
                // The key figures are checked only once the executed values have already matched.
                exactlyOneIsNull = other.KeyFigureValues == null && KeyFigureValues != null ||
                            other.KeyFigureValues != null && KeyFigureValues == null;

                bothAreNull = other.KeyFigureValues == null && KeyFigureValues == null;

                isEqual = other.TestType.Equals(TestType) &&
                                      (bothAreNull || !exactlyOneIsNull && other.KeyFigureValues.SequenceEqual(KeyFigureValues));
            }

            return isEqual;
        }
        #endregion
    }
}
