/*
 * Carries one certificate for display in a list. The == and != operators compare only ProtocolId,
 * ignoring case, and treat a null operand as an empty instance. Equals and GetHashCode keep
 * per-instance identity.
 */
using System;

namespace cyriLia.Certificati.Core.ViewModels.Data
{
	public class SicknessNoteItemViewData
	{
		public string Title
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}

        public string ProtocolId
        {
            get;
            set;
        }

        public bool Annullato
        {
            get;
            set;
        }

		public DateTime DataRilascio
		{
			get;
			set;
		}

		public DateTime DataInizio
		{
			get;
			set;
		}

		public DateTime DataFine
		{
			get;
			set;
		}

		public string TipoVisita
		{
			get;
			set;
		}

		public string TipoCertificato
		{
			get;
			set;
		}

		public override string ToString()
		{
			return string.Format("[SicknessNoteItemViewData: Title={0}, Description={1}, ProtocolId={2}, Annullato={3}]", Title, Description, ProtocolId, Annullato);
		}

		public static bool operator ==(SicknessNoteItemViewData a, SicknessNoteItemViewData b)
		{
			var a_ = a ?? new SicknessNoteItemViewData();
			var b_ = b ?? new SicknessNoteItemViewData();

			return a_.ProtocolId.EqualsIgnoreCase(b_.ProtocolId);
		}
        
		public static bool operator !=(SicknessNoteItemViewData a, SicknessNoteItemViewData b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			// Both operands are typed object, so this is a reference comparison that ignores the
			// overloaded operator. Equals is true only for the same instance, even when == would
			// match by ProtocolId.
			return (object)this == obj;
		}

		/// <summary>
		/// The default per-instance hash stays consistent with the reference comparison in Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
