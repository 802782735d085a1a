/*
 * Reads a spreadsheet sheet or a delimited text file into a DataSet through the ACE OLE DB
 * provider. For a workbook, GetExcelShieetName lists the sheet tables from the provider's schema,
 * a modal sheet-picker dialog lets the user choose one, and that sheet is read with SELECT *. Rows
 * whose cells are all empty are then removed. For a text file, the path is split so that the
 * directory becomes the data source and the file name becomes the table. Both loaders return an
 * error message string on failure, leaving the out DataSet null, and return
 * MethodResult.SUCCESS_CODE on success.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace Com.Bc.Lib
{
    namespace Data
    {
        public class ExcelFile
        {
            /// <summary>
            /// Shows a modal dialog, so the call blocks until the user closes it. Every failure,
            /// including a cancelled dialog or a provider exception, comes back as a message string
            /// rather than an exception.
            /// </summary>
            public static MethodResult LoadExcelFile(string fullPathFileName, bool isFirstRowColumn, out DataSet outDataSet)
            {
                OleDbConnection cnn = new OleDbConnection();
                OleDbCommand cmm = new OleDbCommand();
                ExcelSheetSelectForm ssf = null;

                outDataSet = null;

                try
                {
                    // GetExcelShieetName swallows its own exceptions and returns null both when
                    // the file cannot be opened and when it has no tables, so both cases get the
                    // same message here.
                    string[] sheetNames = GetExcelShieetName(fullPathFileName);
                    if (sheetNames == null)
                    {
                        return "엑셀 파일이 존재하지 않거나 또는 엑셀 시트가 존재하지 않습니다";
                    }

                    ssf = new ExcelSheetSelectForm(sheetNames);
                    System.Windows.Forms.DialogResult dr = ssf.ShowDialog();
                    if (dr != System.Windows.Forms.DialogResult.OK)
                    {
                        return "엑셀 시트를 선택하지 않았습니다.";
                    }

                    // The brackets let sheet names with spaces be used as a table name. If nothing
                    // is selected, the table becomes "[]", the query fails, and the catch below
                    // reports it.
                    string tableName = "[" + (ssf.IsSelected ? ssf.SelectedSheetName : "") + "]";

                    // HDR=Yes makes the provider use the first row as column names; with No, every
                    // row is data.
                    cnn.ConnectionString = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties='Excel 12.0;IMEX=2;HDR={1};';",
                                                   fullPathFileName,
                                                   isFirstRowColumn ? "Yes" : "No");

                    cnn.Open();
                    cmm.Connection = cnn;
                    cmm.CommandText = string.Format("SELECT * FROM {0}", tableName);
                    cmm.CommandType = CommandType.Text;

                    OleDbDataAdapter adt = new OleDbDataAdapter(cmm);
                    DataSet dts = new DataSet();
                    // Fill puts the single SELECT result into Tables[0]. The adapter accepts
                    // changes while filling, so the rows arrive Unchanged.
                    adt.Fill(dts);

                    if (dts.Tables != null && dts.Tables[0] != null)
                    {
                        bool allNull;
                        foreach (DataRow dr1 in dts.Tables[0].Rows)
                        {
                            allNull = true;

                            // A row counts as empty only when every cell is null or DBNull; one
                            // non-empty cell keeps the row.
                            foreach (object obj in dr1.ItemArray)
                            {
                                if (obj != null && obj != DBNull.Value)
                                {
                                    allNull = false;
                                    break;
                                }
                            }
                            if (allNull)
                            {
                                // Delete on an Unchanged row only marks it Deleted and leaves it
                                // in Rows, so the enclosing foreach is not disturbed.
                                dr1.Delete();
                            }
                        }
                    }

                    // Commits the deletions so the marked rows leave Rows. Without this, callers
                    // would see Deleted rows, and reading their values throws.
                    dts.Tables[0].AcceptChanges();

                    outDataSet = dts;
                }
                catch (Exception ex)
                {
                    return string.Format("엑셀 파일 읽어오기 실패 : Path[{0}] : {1}", fullPathFileName, ex.Message);
                }
                finally
                {
                    // The finally also runs on the early returns above, so the dialog, the command
                    // and the connection are released on every path.
                    if (ssf != null) ssf.Dispose();
                    cmm.Dispose();
                    cnn.Close();
                    cnn.Dispose();
                }

                return MethodResult.SUCCESS_CODE;
            }

            //------------------------------------------------------------------------------
            //
            //     fullPathFileName 에는 Path가 포함된 파일명이다 
            //
            //--------------------------------------------------------------------------------

            public static MethodResult LoadDelimitedFile(string fullPathFileName, bool isFirstRowColumn, char delimitChar, out DataSet outDataSet)
            {
                // The directory and file name are both derived from fullPathFileName. The
                // directory becomes the provider's data source, and the file becomes the table in
                // the query.
                OleDbConnection cnn = new OleDbConnection();
                OleDbCommand cmm = new OleDbCommand();

                string strDir = "";
                string strFileName = "";
                outDataSet = null;

                try
                {
                    // A backslash is tried first and a slash only if there is none. For example,
                    // "C:\data\in.csv" gives the directory "C:\data" and the file "in.csv". A bare
                    // name with no separator is rejected.
                    int idx = fullPathFileName.LastIndexOf('\\');
                    if (idx < 0 )
                    {
                        idx = fullPathFileName.LastIndexOf('/');
                    }
                    if (idx < 0)
                    {
                        return string.Format("텍스트 파일명(path포함) 오류 :  File[{0}]", fullPathFileName);
                    }
                    strDir = fullPathFileName.Substring(0, idx);
                    strFileName = fullPathFileName.Substring(idx + 1);

                    // The file name is wrapped in brackets in the SQL, so a ']' inside it would
                    // end the identifier early; such names are refused.
                    if (strFileName.IndexOf(']') >= 0)
                    {
                        return string.Format("텍스트 파일명(path포함) 오류 :  File[{0}]", fullPathFileName);
                    }

                    // The third placeholder is filled with an empty string, so no option follows
                    // HDR in the extended properties.
                    cnn.ConnectionString = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties='text;HDR={1};{2}';",
                                                   strDir,
                                                   isFirstRowColumn ? "Yes" : "No",
                                                   "");

                    cnn.Open();
                    cmm.Connection = cnn;
                    cmm.CommandText = string.Format("SELECT * FROM [{0}]", strFileName);
                    cmm.CommandType = CommandType.Text;

                    OleDbDataAdapter adt = new OleDbDataAdapter(cmm);
                    DataSet dts = new DataSet();
                    adt.Fill(dts);

                    // Unlike the spreadsheet loader, this one keeps blank rows as the provider
                    // returns them.
                    outDataSet = dts;
                }
                catch (Exception ex)
                {
                    return string.Format("텍스트 파일 읽어오기 실패 :  File[{0}] :{1}", fullPathFileName, ex.Message);
                }
                finally
                {
                    cmm.Dispose();
                    cnn.Close();
                    cnn.Dispose();
                }

                return MethodResult.SUCCESS_CODE;
            }

            /// <summary>
            /// Returns the TABLE_NAME of every schema row, in schema order. It returns null, never
            /// an empty array, when there are no tables or when anything throws.
            /// </summary>
            public static string[] GetExcelShieetName(string fullPathFileName)
            {
                string[] retVal = null;
                System.Data.OleDb.OleDbConnection con = new System.Data.OleDb.OleDbConnection();
                try
                {
                    con.ConnectionString = string.Format("Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"Excel 8.0\";", fullPathFileName);
                    con.Open();

                    // The restriction array follows catalog, schema, table name and table type;
                    // only the type is filtered, to "TABLE".
                    DataTable schemaTbl = con.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });

                    if (schemaTbl != null)
                    {
                        int cnt = schemaTbl.Rows.Count;
                        int idx = 0;
                        if (cnt > 0)
                        {
                            retVal = new string[cnt];
                            foreach (DataRow dr in schemaTbl.Rows)
                            {
                                retVal[idx++] = dr["TABLE_NAME"].ToString();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    con.Close();
                    con.Dispose();
                }
                return retVal;
            } // GetExcelShieetName
        }

    } // namespace Data
} // namespace Com.Bc.Lib
