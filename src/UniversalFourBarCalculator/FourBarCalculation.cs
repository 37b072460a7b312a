using System;
using System.ComponentModel;
using System.Linq;

namespace UniversalFourBarCalculator
{
    /// <summary>
    /// Analyses a planar four-bar linkage in its open configuration. The input link's ground pivot
    /// stands at the origin and the ground link along +x; angles are in degrees. Setting an input
    /// recalculates every result at once.
    /// </summary>
    public class FourBarCalculation : INotifyPropertyChanged
    {
        private double _groundLength;
        private double _inputLength;
        private double _couplerLength;
        private double _outputLength;
        private double _inputAngle;

        public FourBarCalculation()
        {
            Calculate();
        }

        #region Inputs
        public double GroundLength
        {
            get { return _groundLength; }
            set {
                _groundLength = value;
                InputChanged("GroundLength");
            }
        }

        public double InputLength
        {
            get { return _inputLength; }
            set {
                _inputLength = value;
                InputChanged("InputLength");
            }
        }

        public double CouplerLength
        {
            get { return _couplerLength; }
            set {
                _couplerLength = value;
                InputChanged("CouplerLength");
            }
        }

        public double OutputLength
        {
            get { return _outputLength; }
            set {
                _outputLength = value;
                InputChanged("OutputLength");
            }
        }

        public double InputAngle
        {
            get { return _inputAngle; }
            set {
                _inputAngle = value;
                InputChanged("InputAngle");
            }
        }
        #endregion

        #region Results
        /// <summary>
        /// Angle of the coupler from +x; NaN where the loop cannot close.
        /// </summary>
        public double CouplerAngle { get; private set; }

        /// <summary>
        /// Angle of the output link from +x; NaN where the loop cannot close.
        /// </summary>
        public double OutputAngle { get; private set; }

        /// <summary>
        /// Acute angle between coupler and output link, 0 to 90; NaN where the loop cannot close.
        /// </summary>
        public double TransmissionAngle { get; private set; }

        public string GrashofClass { get; private set; }

        /// <summary>
        /// Whether the loop closes, or why there are no angles.
        /// </summary>
        public string Status { get; private set; }
        #endregion

        public void SetInputFromDataContract(FourLinkInput input)
        {
            GroundLength = input.GroundLength;
            InputLength = input.InputLength;
            CouplerLength = input.CouplerLength;
            OutputLength = input.OutputLength;
            InputAngle = input.InputAngle;
        }

        public FourLinkInput GetDataContract()
        {
            return new FourLinkInput
            {
                GroundLength = _groundLength,
                InputLength = _inputLength,
                CouplerLength = _couplerLength,
                OutputLength = _outputLength,
                InputAngle = _inputAngle
            };
        }

        private void InputChanged(string name)
        {
            Calculate();
            OnPropertyChanged(name);
            OnPropertyChanged("CouplerAngle");
            OnPropertyChanged("OutputAngle");
            OnPropertyChanged("TransmissionAngle");
            OnPropertyChanged("GrashofClass");
            OnPropertyChanged("Status");
        }

        private void Calculate()
        {
            CouplerAngle = OutputAngle = TransmissionAngle = double.NaN;
            GrashofClass = string.Empty;

            if (_groundLength <= 0 || _inputLength <= 0 || _couplerLength <= 0 || _outputLength <= 0)
            {
                Status = "Every link length must be positive";
                return;
            }

            GrashofClass = ClassifyGrashof();

            // The input link's free end, and the diagonal from it to the output link's ground pivot.
            double inputRadians = _inputAngle * Math.PI / 180;
            double ax = _inputLength * Math.Cos(inputRadians);
            double ay = _inputLength * Math.Sin(inputRadians);
            double diagonal = Math.Sqrt((_groundLength - ax) * (_groundLength - ax) + ay * ay);

            // The coupler, the output link and the diagonal make a triangle only where the law of
            // cosines gives a cosine within [-1, 1]; a zero diagonal gives NaN, which fails too.
            double cosAtOutputPivot = (_outputLength * _outputLength + diagonal * diagonal - _couplerLength * _couplerLength)
                / (2 * _outputLength * diagonal);
            if (!(Math.Abs(cosAtOutputPivot) <= 1))
            {
                Status = "The loop cannot close at this input angle";
                return;
            }

            // Open configuration: the output link turns clockwise from the diagonal's direction.
            double outputRadians = Math.Atan2(ay, ax - _groundLength) - Math.Acos(cosAtOutputPivot);
            double bx = _groundLength + _outputLength * Math.Cos(outputRadians);
            double by = _outputLength * Math.Sin(outputRadians);

            CouplerAngle = Degrees(Math.Atan2(by - ay, bx - ax));
            OutputAngle = Degrees(Math.Atan2(by, bx - _groundLength));

            double cosAtCouplerJoint = (_couplerLength * _couplerLength + _outputLength * _outputLength - diagonal * diagonal)
                / (2 * _couplerLength * _outputLength);
            TransmissionAngle = Degrees(Math.Acos(Math.Min(1, Math.Abs(cosAtCouplerJoint))));
            Status = "The loop closes";
        }

        /// <summary>
        /// Grashof's rule: shortest plus longest against the other two, then which link is shortest.
        /// </summary>
        private string ClassifyGrashof()
        {
            double[] lengths = { _groundLength, _inputLength, _couplerLength, _outputLength };
            double shortest = lengths.Min();
            double longest = lengths.Max();
            double sum = lengths.Sum();
            double others = sum - shortest - longest;

            if (Math.Abs(shortest + longest - others) <= 1e-9 * sum)
            {
                return "Change point";
            }
            if (shortest + longest > others)
            {
                return "Non-Grashof triple-rocker";
            }
            if (shortest == _groundLength)
            {
                return "Double-crank";
            }
            if (shortest == _inputLength)
            {
                return "Crank-rocker";
            }
            if (shortest == _couplerLength)
            {
                return "Double-rocker";
            }
            return "Rocker-crank";
        }

        private static double Degrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        #region Event Handlers

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
