/*
 * Searches problems by text and ranks the results by where the text appears in each problem's code
 * and description.
 */
using System;
using System.Linq;
using cyriLia.Certificati.Shared;

namespace cyriLia.Certificati.Core.Business
{
    public class ProblemManager
    {
        public Problem[] SearchProblems(string searchText)
        {
            // A missing match counts as -1, and order is the sum of both positions. For "ab", code
            // "XAB" (1) with no description match (-1) gives 0, which sorts before a code match at
            // 2 plus a description match at 0, giving 2. Ties sort by code when the code matched,
            // otherwise by description.
            return ProblemDAL.GetProblemsByFilter(searchText).Select(p => new
            {
                p,
                indexOfCode = p.Code.IndexOf(searchText, StringComparison.OrdinalIgnoreCase)
            }).Select(a => new
            {
                p = a.p,
                a.indexOfCode,
                indexOfDescription = a.p.Description.IndexOf(searchText, StringComparison.OrdinalIgnoreCase)
            }).Select(a => new
            {
                a.p,
                a.indexOfCode,
                a.indexOfDescription,
                order = a.indexOfCode + a.indexOfDescription
            }).Select(a => new
            {
                a.p,
                a.indexOfCode,
                a.indexOfDescription,
                a.order,
                sortText = a.indexOfCode >= 0 ? a.p.Code : a.p.Description
            }).OrderBy(a => a.order).ThenBy(a => a.sortText).Select(a => a.p).ToArray();
        }
    }
}
