/*
 * Searches items of T by text, either directly or as a task.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace cyriLia.Certificati.Core
{
	public interface ISearchable<T>
	{
		IEnumerable<T> Search(string text);
		Task<IEnumerable<T>> BeginSearch(string text);
	}
}
