using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Core;

namespace SyreDor.Class
{
    /// <summary>
    /// Data passed along with an input or output event for a heat, lane or contact.
    /// </summary>
    public class IOData
    {

        /// <summary>
        /// Heat object
        /// </summary>
        public MvvmExtCstCompOneHeat Heat { get; set; }

        /// <summary>
        /// Type d'IO (input ou output)
        /// </summary>
        public IODType Type { get; set; }

        /// <summary>
        /// Sous-type d'IO (dépend du type d'IO)
        /// </summary>
        public object Subtype { get; set; }

        /// <summary>
        /// Heat Sequence ID normal ( 0 .. 254)
        /// </summary>
        public uint PulseSeqId { get; set; }
        /// <summary>
        /// Input ID
        /// </summary>
        public TfInputID InputId { get; set; }
        /// <summary>
        /// Rank of the lane
        /// </summary>
        public int Rank { get; set; }
        /// <summary>
        /// Lane number
        /// </summary>
        public int Lane { get; set; }
        /// <summary>
        /// Contact from DrcData
        /// </summary>
        public Contact Contact { get; set; }

        /// <summary>
        /// Object (in case CustomData is not enough)
        /// </summary>
        public object Obj { get; set; }


        public IOData()
        {
        }



        public IOData(MvvmExtCstCompOneHeat heat, IODType type, object subtype)
        {
            Heat = heat;
            Type = type;
            Subtype = subtype;
        }




    }
}
