/*
 * Checks FourBarCalculation only through its public setters and results: the open-configuration
 * angles, a transmission angle folded to an acute value, the Grashof classes, and NaN angles with
 * a status when the loop cannot close or a length is not positive. Linkage builds each case
 * through the data contract.
 */
using System.Collections.Generic;
using UniversalFourBarCalculator;
using Xunit;

namespace FourBarWPFFront.Tests
{
    public class FourBarCalculationTests
    {
        /// <summary>
        /// SetInputFromDataContract runs five setters, and each one recalculates; only the last
        /// recalculation, with every input in place, gives the results checked.
        /// </summary>
        private static FourBarCalculation Linkage(double ground, double input, double coupler, double output, double angle)
        {
            var calculation = new FourBarCalculation();
            calculation.SetInputFromDataContract(new FourLinkInput
            {
                GroundLength = ground,
                InputLength = input,
                CouplerLength = coupler,
                OutputLength = output,
                InputAngle = angle
            });
            return calculation;
        }

        [Fact]
        public void TypedInputGivesOpenConfigurationAndRaisesEveryResult()
        {
            var calculation = Linkage(100, 40, 120, 70, 40);
            var raised = new List<string>();
            // The handler is attached after the linkage is built, so only the events of the single
            // change below are recorded.
            calculation.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // With input 40 at 40 degrees the input's end is at (30.64, 25.71) and the diagonal is
            // 73.97; the angle at the output pivot is 102.33 degrees, and 159.66 minus that gives
            // the expected output angle of 57.33.
            calculation.OutputLength = 80;

            Assert.Equal(20.30, calculation.CouplerAngle, 0.01);
            Assert.Equal(57.33, calculation.OutputAngle, 0.01);
            Assert.Equal(37.03, calculation.TransmissionAngle, 0.01);
            Assert.Equal("Crank-rocker", calculation.GrashofClass);
            // InputChanged raises the changed input first, then the five results in a fixed order,
            // and the list must match in that order.
            Assert.Equal(new[] { "OutputLength", "CouplerAngle", "OutputAngle", "TransmissionAngle", "GrashofClass", "Status" }, raised);
        }

        [Fact]
        public void TransmissionAngleStaysAcuteWhenCouplerAndOutputOpenPastRightAngle()
        {
            // At 180 degrees the diagonal is 150, so coupler and output meet at 95.08 degrees.
            var calculation = Linkage(100, 50, 120, 80, 180);

            // Calculate takes acos of the absolute cosine, so the 95.08 degree opening comes back
            // as 180 minus 95.08.
            Assert.Equal(84.92, calculation.TransmissionAngle, 0.01);
        }

        [Theory]
        [InlineData(40, 100, 120, 80, "Double-crank")]
        [InlineData(100, 80, 40, 120, "Double-rocker")]
        [InlineData(100, 80, 120, 40, "Rocker-crank")]
        [InlineData(100, 50, 100, 50, "Change point")]
        [InlineData(100, 60, 70, 80, "Non-Grashof triple-rocker")]
        public void GrashofClassFollowsShortestLink(double ground, double input, double coupler, double output, string expected)
        {
            // The input angle plays no part in ClassifyGrashof; for 100, 50, 100, 50 the shortest
            // plus longest equals the other two, so it is a change point before any other test.
            Assert.Equal(expected, Linkage(ground, input, coupler, output, 30).GrashofClass);
        }

        [Fact]
        public void LoopThatCannotCloseOrEmptyRecordGivesNoAngles()
        {
            // At 0 degrees the diagonal is 60, but coupler and output together reach only 40, so
            // the cosine at the output pivot is 1.5.
            var open = Linkage(100, 40, 20, 20, 0);
            Assert.Equal("The loop cannot close at this input angle", open.Status);
            Assert.True(double.IsNaN(open.OutputAngle));

            // New and Close push an all-zero record in.
            var empty = Linkage(0, 0, 0, 0, 0);
            Assert.Equal("Every link length must be positive", empty.Status);
            Assert.True(double.IsNaN(empty.CouplerAngle));
            // A failed length check leaves GrashofClass empty, whereas a loop that cannot close
            // still gets a class.
            Assert.Equal(string.Empty, empty.GrashofClass);
        }
    }
}
