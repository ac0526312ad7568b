using System;
using System.Collections.Generic;
using System.Xml.Linq;
using cyriLia.Certificati.Code.Data;
using cyriLia.Certificati.Core.Model;

namespace cyriLia.Certificati
{
	/// <summary>
	/// Callbacks for one synchronization of T. Each field stays null unless the caller assigns it.
	/// </summary>
	public class SynchronizerConfiguration<T>
	{
		/// <summary>
		/// Invoked after the synchronization process.
		/// </summary>
		public Action Completed;

        /// <summary>
        /// Invoked before performing HTTP requests.
        /// </summary>
        public Func<RetrieveParameters> PrepareParameters;

        /// <summary>
        /// Invoked after each step of synchronization (where data is saved in DB).
        /// </summary>
        public Action<IEnumerable<T>> StepCompleted;

        /// <summary>
        /// Invoked to convert XML items into Core.Model entities. 
        /// </summary>
        public Func<XElement, T> ItemAdapter;
	}
}
