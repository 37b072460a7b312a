using System.Runtime.Serialization;

namespace UniversalFourBarCalculator
{
    /// <summary>
    /// The inputs of a four-bar linkage, as a .4lk file holds them. Lengths share one unit; the
    /// input angle is in degrees. A new record is all zero.
    /// </summary>
    [DataContract]
    public class FourLinkInput
    {
        [DataMember]
        public double GroundLength { get; set; }
        [DataMember]
        public double InputLength { get; set; }
        [DataMember]
        public double CouplerLength { get; set; }
        [DataMember]
        public double OutputLength { get; set; }
        [DataMember]
        public double InputAngle { get; set; }
    }
}
