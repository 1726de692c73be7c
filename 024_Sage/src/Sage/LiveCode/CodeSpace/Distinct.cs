/*
 * Removes duplicate rows from a DataSet that holds exactly one table and returns a new DataSet
 * with a cloned table that keeps the first row of each distinct set of values. Rows are matched by
 * a text key built from every cell. Any other number of tables, or any exception, returns the
 * input DataSet unchanged.
 */
using System;
using System.Data;
using System.Collections;

namespace Sage.LiveCode.CodeSpace
{
    class Distinct
    {
        public static DataSet ApplyDistinct(DataSet dataSet)
        {
            DataSet outSet = dataSet;
            if (dataSet.Tables.Count == 1)
            {            
                try
                {
                    DataTable inDataTable = dataSet.Tables[0];
                    Hashtable hashMatches = new Hashtable(); //hash of objects
                    // keep the first row for each distinct set of values
                    foreach (DataRow row in inDataTable.Rows)
                    {                       
                        object[] rowArray = row.ItemArray;
                        string rowDump = "";
                        foreach (object obj in rowArray)
                        {
                            // A null is written as N and a value as V followed by its text, and
                            // each cell ends with the \x001 separator, so a null never matches an
                            // empty string.
                            rowDump += obj is DBNull ? "N\x001" : String.Format("V{0}\x001", obj.ToString());
                        }

                        if (!hashMatches.Contains(rowDump))
                        {
                            hashMatches.Add(rowDump, row);
                        }
                    }
                    DataTable outTable = new DataTable(inDataTable.TableName);
                    outTable = inDataTable.Clone();
                    // Hashtable does not keep insertion order, so the output rows may come out in
                    // a different order than the input.
                    foreach (DataRow row in hashMatches.Values)
                    {
                        outTable.Rows.Add(row.ItemArray);
                    }

                    DataSet newData = new DataSet();
                    newData.Tables.Add(outTable);
                    // outSet is replaced only after the whole table is built, so an exception
                    // partway through returns the original DataSet.
                    outSet = newData;
                }
                catch(Exception)
                {
                    
                }
                
            }
            return outSet;
        }
    }
}
