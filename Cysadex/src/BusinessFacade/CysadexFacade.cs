/*
 * Loads a table by name through CysadexDAO, returning null instead when the name is null, empty or
 * only whitespace.
 */
using System;
using Cysadex.DataAccess;
using System.Data;

namespace Cysadex.BusinessFacade {
    public class CysadexFacade {
        public DataTable GetData(string tableName) {
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(tableName.Trim())) {
                return null;
            }
            return new CysadexDAO().GetData(tableName);
        }
    }
}
