/*
 * Computes single-value aggregates (average, sum, row count, minimum, maximum) over one column of
 * the first table in a DataSet and writes the answer back into that same DataSet. Each public
 * method reads Tables[0], then calls UpdateDataSetWithValue, which drops every table and leaves
 * one table with one row and one column named after the aggregate, such as SUM_RESULTS. Bad input
 * (no tables, an unknown column, or a non-numeric column for AVG and SUM) gives 0 instead of an
 * exception. Callers read the result from Tables[0].Rows[0][0] after the call, and the input rows
 * are gone.
 */
using System;
using System.Collections;
using System.Data;

namespace Sage.LiveCode.CodeSpace
{
    class Aggregates
    {
        /// <summary>
        /// Worked example: cells 2, null and 4 give a sum of 6 over 2 values, so AVG_RESULTS holds
        /// 3.0.
        /// </summary>
        public static void AVG(DataSet dataSet, string fieldName)
        {
            if (dataSet.Tables.Count == 0)
            {
                UpdateDataSetWithValue(dataSet, "AVG_RESULTS", typeof(double), 0);
                return;
            }

            DataTable dt = dataSet.Tables[0];
            DataColumn dc = dt.Columns[fieldName];
            if (dc == null)
            {
                UpdateDataSetWithValue(dataSet, "AVG_RESULTS", typeof(double), 0);
                return;
            }

            // Only types that IsNumberType matches exactly get past this check, so a string or
            // char column gives 0 and no conversion is tried.
            if (!Aggregates.IsNumberType(dc.DataType))
            {
                UpdateDataSetWithValue(dataSet, "AVG_RESULTS", typeof(double), 0);
                return;
            }

            double sum = 0;
            int valueCount = 0;

            if (dt.Rows.Count != 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // Null cells are skipped and not counted.
                    if (row.IsNull(fieldName))
                        continue;
                    // Convert.ChangeType returns a boxed double here, so the unboxing cast holds
                    // for every type IsNumberType accepts.
                    double val = (double)Convert.ChangeType(row[fieldName], typeof(double));
                    sum += val;
                    valueCount++;
                }
                // Tables without values skip the division, so the average is 0 rather than NaN.
                if (valueCount != 0)
                    sum /= valueCount;
            }


            UpdateDataSetWithValue(dataSet, "AVG_RESULTS", typeof(double), sum);
        }

        public static void SUM(DataSet dataSet, string fieldName)
        {
            if (dataSet.Tables.Count == 0)
            {
                UpdateDataSetWithValue(dataSet, "SUM_RESULTS", typeof(double), 0);
                return;
            }

            DataTable dt = dataSet.Tables[0];
            DataColumn dc = dt.Columns[fieldName];
            if (dc == null)
            {
                UpdateDataSetWithValue(dataSet, "SUM_RESULTS", typeof(double), 0);
                return;
            }

            if (!Aggregates.IsNumberType(dc.DataType))
            {
                UpdateDataSetWithValue(dataSet, "SUM_RESULTS", typeof(double), 0);
                return;
            }

            // Unlike AVG, an empty table needs no guard here: the loop does not run and the sum
            // stays 0.
            double sum = 0;

            foreach (DataRow row in dt.Rows)
            {
                if (row.IsNull(fieldName))
                    continue;
                double val = (double)Convert.ChangeType(row[fieldName], typeof(double));
                sum += val;
            }


            UpdateDataSetWithValue(dataSet, "SUM_RESULTS", typeof(double), sum);
        }

        public static void COUNT(DataSet dataSet)
        {
            if (dataSet.Tables.Count == 0)
            {
                UpdateDataSetWithValue(dataSet, "COUNT_RESULTS", typeof(int), 0);
                return;
            }

            DataTable dt = dataSet.Tables[0];

            // Every row counts, including rows whose cells are null, and no column is named, so
            // there is no column check.
            int count = dt.Rows.Count;

            UpdateDataSetWithValue(dataSet, "COUNT_RESULTS", typeof(int), count);
        }

        public static void MIN(DataSet dataSet, string selectField)
        {
            if (dataSet.Tables.Count == 0)
            {
                UpdateDataSetWithValue(dataSet, "MIN_RESULTS", typeof(int), 0);
                return;
            }

            DataTable dt = dataSet.Tables[0];
            DataColumn dc = dt.Columns[selectField];
            if (dc == null)
            {
                UpdateDataSetWithValue(dataSet, "MIN_RESULTS", typeof(int), 0);
                return;
            }
            ArrayList arrayList = new ArrayList();
            // Null cells are left out: ArrayList sorting throws on DBNull among numbers.
            foreach (DataRow row in dt.Rows)
                if (!row.IsNull(selectField))
                    arrayList.Add(row[selectField]);
            // ArrayList.Sort compares the elements through their IComparable. All elements come
            // from one column and share its type, so the smallest value ends up at index 0, and
            // strings and dates sort as well as numbers.
            arrayList.Sort();
            // The result column takes the source column's type, so a string column gives a string
            // minimum. Only the fallback for an all-null column is typed int.
            if (arrayList.Count != 0)
                UpdateDataSetWithValue(dataSet, "MIN_RESULTS", dc.DataType, arrayList[0]);
            else
                UpdateDataSetWithValue(dataSet, "MIN_RESULTS", typeof(int), 0);
        }

        public static void MAX(DataSet dataSet, string selectField)
        {
            if (dataSet.Tables.Count == 0)
            {
                UpdateDataSetWithValue(dataSet, "MAX_RESULTS", typeof(int), 0);
                return;
            }

            DataTable dt = dataSet.Tables[0];
            DataColumn dc = dt.Columns[selectField];
            if (dc == null)
            {
                UpdateDataSetWithValue(dataSet, "MAX_RESULTS", typeof(int), 0);
                return;
            }
            ArrayList arrayList = new ArrayList();
            foreach (DataRow row in dt.Rows)
                if (!row.IsNull(selectField))
                    arrayList.Add(row[selectField]);
            // After the ascending sort the largest value is the last element. No numeric check is
            // made, so a non-numeric column is compared by its own ordering.
            arrayList.Sort();
            if (arrayList.Count != 0)
                UpdateDataSetWithValue(dataSet, "MAX_RESULTS", dc.DataType, arrayList[arrayList.Count - 1]);
            else
                UpdateDataSetWithValue(dataSet, "MAX_RESULTS", typeof(int), 0);
        }

        private static void UpdateDataSetWithValue(DataSet dataSet, string columnName, Type type, object aggregateValue)
        {
            // Clearing first throws away the input tables, so each caller must finish reading
            // Tables[0] before this call. Afterwards the DataSet holds only this one table.
            dataSet.Tables.Clear();
            DataTable holdingTable = new DataTable();
            holdingTable.Columns.Add(columnName, type);
            holdingTable.Rows.Add(aggregateValue);
            dataSet.Tables.Add(holdingTable);
        }

        /// <summary>
        /// Signed byte and char do not count as numeric here.
        /// </summary>
        private static bool IsNumberType(Type t)
        {
            // Types are compared for exact equality, so only the ten listed types count as numeric
            // and any other type returns false.
            bool numberType = false;
            if ((t == typeof(double)) || (t == typeof(UInt32)) || (t == typeof(Int32)) || (t == typeof(UInt16)) ||
                (t == typeof(UInt64)) || (t == typeof(Int16)) || (t == typeof(Int64)) || (t == typeof(float)) ||
                (t == typeof(byte)) || (t == typeof(decimal)) )
                numberType = true;
            return (numberType);
        }
    }
}
