/*
 * Copies records from a database the user chooses into the current database, one table at a time,
 * in a fixed order: system settings, labels, file attachments, contacts, sticky notes, then
 * appraisals followed by their items. ImportVersion5Data asks for confirmation, gets the source
 * connection string, calls each Import method in turn and adds up the counts they return. Each
 * Import method follows the same pattern. It opens the target table object, builds a field list by
 * removing the system fields from the target's pipe-separated field names, and reads the source
 * rows whose IsDeleted is 'No'. It then fills and saves one target row per source row, renaming,
 * blanking or defaulting some fields, and closes the target table in a finally block. An Import
 * method returns the number of rows saved, or -1 after logging an exception, and the caller treats
 * any negative value as a failed table.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;

namespace BaseCode6
{
    /// <summary>
    /// Has only static members and keeps no state of its own; the methods share data only through
    /// the connection string passed to each Import method and the table objects reached through
    /// gBase and gApp.
    /// </summary>
    internal sealed class gConvertV5
    {
        /// <summary>
        /// Returns nothing, so the user learns the outcome only from the message boxes, and
        /// failures only from the log.
        /// </summary>
        internal static void ImportVersion5Data()
        {
            // Passed by reference to the open-database call below, then handed unchanged to every
            // Import method; each of them reads nothing when it is empty.
            string dbConnString = "";
            // Running total of saved rows across all tables; a failed table adds nothing, because
            // its -1 is never added.
            int recImported = 0;
            // Result of the latest Import call: zero or more is the number of rows saved, and a
            // negative value means that table failed.
            int i = 0;
            try
            {
                // do the import
                if (MessageBox.Show("This utility will import the data from a 1-Step Appraisals (Version 5) database into the current database, including Label Maker, File Attachments, Address Book, Appraisals and Sticky Notes. Do you want to continue?", "Import Version 5 Data?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;

                // A non-empty return from the open-database call is the signal to go on; an empty
                // return means nothing is imported and no further dialog appears.
                if (mData.CreateOrOpenDatabaseByUser(ref dbConnString, false, true).Length > 0)
                {
                    // The do/while(false) block runs once; it is there so that break can jump past
                    // the remaining tables and the summary when the user declines to continue
                    // after a failure.
                    do
                    {
                        // SYSTEM SETTINGS
                        i = ImportSystemSettings(dbConnString);
                        // Answering No to the failure prompt stops the whole import, and no
                        // summary is shown; answering Yes moves on, with this table adding nothing
                        // to the total.
                        if (i >= 0)
                            recImported += i;
                        else if (MessageBox.Show("The data import for the System Settings table failed. Do you want to continue importing the remaining tables?", "Continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                            break;

                        // SYSTEM LABELS
                        i = ImportLabels(dbConnString);
                        // Same rule as above for labels: a failure only skips what follows if the
                        // user declines to continue.
                        if (i >= 0)
                            recImported += i;
                        else if (MessageBox.Show("The data import for the System Labels table failed. Do you want to continue importing the remaining tables?", "Continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                            break;

                        // FILE ATTACHMENTS
                        i = ImportAttachments(dbConnString);
                        // The attachments count is added only when the call returned zero or more;
                        // the -1 from a failed table never lowers the total.
                        if (i >= 0)
                            recImported += i;
                        else if (MessageBox.Show("The data import for the File Attachments table failed. Do you want to continue importing the remaining tables?", "Continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                            break;

                        // ADDRESS BOOK
                        i = ImportContacts(dbConnString);
                        // Contacts are imported before appraisals, and each keeps its source
                        // KeyID; the appraisal import later copies the source address-book key
                        // into Contacts_KeyID.
                        if (i >= 0)
                            recImported += i;
                        else if (MessageBox.Show("The data import for the Contacts table failed. Do you want to continue importing the remaining tables?", "Continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                            break;

                        // STICKY NOTES
                        i = ImportSystemNotes(dbConnString);
                        // Sticky notes are the last table where a failure can still stop the run
                        // with no summary.
                        if (i >= 0)
                            recImported += i;
                        else if (MessageBox.Show("The data import for the Sticky Notes table failed. Do you want to continue importing the remaining tables?", "Continue?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                            break;

                        // APPRASIALS
                        i = ImportAppraisals(dbConnString);
                        // Appraisals come last, so a failure here cannot skip any other table; the
                        // user is only pointed to the log, and the summary below is still shown.
                        if (i >= 0)
                            recImported += i;
                        else
                            MessageBox.Show("The data import for the Appraisals table failed. Please check the Error Logs for details.", "Unknown Error?", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        // Worked example: settings 4, labels 0, attachments 2, contacts 10, notes
                        // 1, and appraisals with items 13 add up to 30, shown as "30 records have
                        // been imported". A total of exactly 1 uses the word ONE, and a total of 0
                        // still shows "0 records". FormatNumber is called with zero decimal
                        // places.
                        MessageBox.Show((recImported == 1 ? "ONE record has been imported into this database." : Strings.FormatNumber(recImported, 0) + " records have been imported into this database."), "Import Complete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    } while (false);
                }

            }
            catch (Exception ex)
            {
                // log it- do not display error message...
                // Errors here are only logged with no message box. An exception before the summary
                // means the user sees no count.
                gLogs.WriteToLog(ref ex, true);
            }
        }

        /// <summary>
        /// Unlike the other Import methods, this one looks for a non-deleted target row with the
        /// same System_Settings_ID and edits that row when the lookup returns one; otherwise it
        /// creates a new row. Either way the row is saved with the matching add flag.
        /// </summary>
        private static int ImportSystemSettings(string importSourceConnString)
        {
            // Counts rows whose save reported success; it is replaced by -1 when any exception is
            // caught, even if some rows had already been saved.
            int returnCount = 0;

            // get the target table...
            bool newlyOpened = false;
            // The target table object is fetched before the try block; the finally block closes it
            // by the same table key whether or not this lookup returned an object.
            objSysSettings targetTable = (objSysSettings)gBase.ReferenceToTableObject(ref newlyOpened, gBase._tblSysSettings);

            string tableName = "System_Settings";
            // Only source rows whose IsDeleted column holds the text 'No' are read, so rows marked
            // as deleted in the source are not imported.
            string sqlSource = "SELECT * FROM " + tableName + " WHERE IsDeleted = 'No'";
            DataTable sourceRecs = null;
            string[] fieldList;
            int importRec;
            int i;

            try
            {
                // A null table object skips all work, and the method returns 0, not -1, so the
                // caller counts it as a success with no rows. Otherwise the field list is the
                // target's pipe-separated names with every occurrence of the system fields plus a
                // trailing pipe removed; for example, names "A|B|X|Y" with system fields "A|B"
                // leave X and Y. Each remaining name is then read by name from the source row.
                if (targetTable != null)
                {
                    // find all fields common to both..
                    fieldList = targetTable._fldNames.Replace(mData.SystemFields + "|", "").Split('|');

                    // This do/while(false) has no break inside it, so it simply runs its body
                    // once.
                    do
                    {
                        // An empty connection string reads nothing and leaves the count at 0.
                        if (importSourceConnString.Length > 0)
                        {
                            // get all the records from the source table...
                            gWait.ShowProgressBar("Looking for " + Strings.Replace(tableName, "_", " ") + " records...");
                            // A null result and a table with no rows both fall through to return
                            // 0.
                            sourceRecs = gData.ReadDataTable(importSourceConnString, sqlSource, "", tableName);
                            if (sourceRecs != null &&sourceRecs.Rows.Count > 0)
                            {
                                // Worked out once as text for the progress label, which then
                                // reads, for example, "Importing 3 of 120...".
                                var recordCount = sourceRecs.Rows.Count.ToString();

                                // copy the valid fields into a new record...
                                for (importRec = 0; importRec <= sourceRecs.Rows.Count - 1; importRec++)
                                {
                                    // importRec is zero-based, so 1 is added to show a count that
                                    // starts at 1.
                                    gWait.ShowProgressBar("Importing " + Conversions.ToString(importRec + 1) + " of " + recordCount + "...");
                                    bool isAdd = false;
                                    // The source ID is read as text so it can be placed inside the
                                    // filter string below.
                                    string importRecID = sourceRecs.Rows[importRec]["System_Settings_ID"].ToString();
                                    // Each apostrophe in the ID is doubled so the value stays
                                    // inside the quoted literal; an ID of AB'C becomes 'AB''C' in
                                    // the filter.
                                    string keyFilter = "System_Settings_ID = '" + importRecID.Replace("'", "''") + "' AND IsDeleted = 'No'";
                                    // A row returned here is edited in place rather than added
                                    // again; only non-deleted target rows are matched.
                                    DataRow newRec = targetTable.ReadDataRowByFilter(keyFilter);
                                    // No existing row was returned, so a new one is created and
                                    // isAdd is set, which is passed to the save call below.
                                    if (newRec == null)
                                    {
                                        newRec = targetTable.CreateNewRecord(true);
                                        isAdd = true;
                                    }
                                    else
                                        newRec.BeginEdit();

                                    // When no row could be obtained, this source row is skipped
                                    // and not counted.
                                    if (newRec != null)
                                    {
                                        // GetUpperBound(0) is the last index, so a list of n names
                                        // runs from 0 to n-1.
                                        int lastFieldIndex = fieldList.GetUpperBound(0);
                                        // If nothing remained after removing the system fields,
                                        // Split yields one empty name; indexing a column by an
                                        // empty name throws, and the catch turns that into -1.
                                        for (i = 0; i <= lastFieldIndex; i++)
                                        {
                                            // CompareString with false compares in binary,
                                            // case-sensitive form, so only a field named exactly
                                            // SystemDate is set to DBNull instead of copied from
                                            // the source.
                                            if (Operators.CompareString(fieldList[i], "SystemDate", false) == 0)
                                                newRec[fieldList[i]] = DBNull.Value;
                                            else
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec][fieldList[i]];
                                        }

                                        // save the record... 
                                        if (isAdd == false)
                                            newRec.EndEdit();                                           // <<< don't leave out or an error will be generated (unless you set newRec in BEGIN EDIT = Nothing)!!
                                        // Only a positive result from the save counts as imported;
                                        // zero or a negative result leaves the count unchanged and
                                        // raises no error here.
                                        if (targetTable.SaveDataRow(ref newRec, isAdd) > 0)
                                            returnCount += 1;

                                        // RELEASE RECORD
                                        newRec = null;
                                    }
                                }
                            }
                        }
                    } while (false);
                }
            }
            catch (Exception ex)
            {
                // log it... and tell the caller there was a problem...
                gLogs.WriteToLog(ref ex);
                // Tells ImportVersion5Data that this table failed, which then asks the user
                // whether to continue.
                returnCount = -1;
            }
            finally
            {
                // release records...
                gWait.ShowProgressBar("");
                sourceRecs = null;
                fieldList = null;
                // Runs on every path, including when the table lookup returned null or an
                // exception was caught.
                gBase.CloseAppObject(gBase._tblSysSettings);
            }

            return returnCount;
        }


        /// <summary>
        /// Reads Label_Maker rows into the system labels target. Every source row becomes a new
        /// target row with no lookup of existing rows, so each run adds its rows again.
        /// </summary>
        private static int ImportLabels(string importSourceConnString)
        {
            int returnCount = 0;

            // get the target table...
            bool newlyOpened = false;
            // The labels target is cast to objDesign, as the sticky-notes target is below.
            objDesign targetTable = (objDesign)gBase.ReferenceToTableObject(ref newlyOpened, gBase._tblSysLabels);

            string tableName = "Label_Maker";
            string sqlSource = "SELECT * FROM " + tableName + " WHERE IsDeleted = 'No'";
            DataTable sourceRecs = null;
            string[] fieldList;
            int importRec;
            int i;

            try
            {
                if (targetTable != null)
                {
                    // find all fields common to both..
                    fieldList = targetTable._fldNames.Replace(mData.SystemFields + "|", "").Split('|');

                    do
                    {
                        if (importSourceConnString.Length > 0)
                        {
                            // get all the records from the source table...
                            gWait.ShowProgressBar("Looking for " + Strings.Replace(tableName, "_", " ") + " records...");
                            // Same read as the other tables: only rows whose IsDeleted is 'No',
                            // and nothing at all when the connection string is empty.
                            sourceRecs = gData.ReadDataTable(importSourceConnString, sqlSource, "", tableName);
                            if (sourceRecs != null &&sourceRecs.Rows.Count > 0)
                            {
                                var recordCount = sourceRecs.Rows.Count.ToString();

                                // copy the valid fields into a new record...
                                for (importRec = 0; importRec <= sourceRecs.Rows.Count - 1; importRec++)
                                {
                                    gWait.ShowProgressBar("Importing " + Conversions.ToString(importRec + 1) + " of " + recordCount + "...");
                                    // Always a new row; the save below is called with the add flag
                                    // set to true.
                                    var newRec = targetTable.CreateNewRecord(true);

                                    int lastFieldIndex = fieldList.GetUpperBound(0);
                                    for (i = 0; i <= lastFieldIndex; i++)
                                    {
                                        switch (fieldList[i])
                                        {
                                            // Both key fields are written as empty text rather
                                            // than taken from the source row.
                                            case "Source_KeyID":
                                            case "System_Labels_ID":
                                                newRec[fieldList[i]] = "";
                                                break;
                                            // The label title comes from the source's
                                            // Label_Maker_ID column.
                                            case "Label_Title":
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec]["Label_Maker_ID"];
                                                break;
                                            // Every other target field must exist under the same
                                            // name in Label_Maker; a missing column makes the
                                            // DataRow indexer throw, which ends the whole table
                                            // with -1.
                                            default:
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec][fieldList[i]];
                                                break;
                                        }
                                    }

                                    // save the record... 
                                    if (targetTable.SaveDataRow(ref newRec, true) > 0)
                                        returnCount += 1;

                                    // RELEASE RECORD
                                    newRec = null;
                                }
                            }
                        }
                    } while (false);
                }
            }
            catch (Exception ex)
            {
                // log it... and tell the caller there was a problem...
                gLogs.WriteToLog(ref ex);
                // Any rows saved before the exception are no longer reflected in the returned
                // value.
                returnCount = -1;
            }
            finally
            {
                // release records...
                gWait.ShowProgressBar("");
                sourceRecs = null;
                fieldList = null;
                gBase.CloseAppObject(gBase._tblSysLabels);
            }

            return returnCount;
        }

        /// <summary>
        /// Copies File_Attachments rows as new system attachment rows, copying every target field
        /// by name except two that are blanked.
        /// </summary>
        private static int ImportAttachments(string importSourceConnString)
        {
            int returnCount = 0;

            // get the target table...
            bool newlyOpened = false;
            objSysAttach targetTable = (objSysAttach)gBase.ReferenceToTableObject(ref newlyOpened, gBase._tblSysAttach);

            string tableName = "File_Attachments";
            string sqlSource = "SELECT * FROM " + tableName + " WHERE IsDeleted = 'No'";
            DataTable sourceRecs = null;
            string[] fieldList;
            int importRec;
            int i;

            try
            {
                if (targetTable != null)
                {
                    // find all fields common to both..
                    fieldList = targetTable._fldNames.Replace(mData.SystemFields + "|", "").Split('|');

                    do
                    {
                        if (importSourceConnString.Length > 0)
                        {
                            // get all the records from the source table...
                            gWait.ShowProgressBar("Looking for " + Strings.Replace(tableName, "_", " ") + " records...");
                            sourceRecs = gData.ReadDataTable(importSourceConnString, sqlSource, "", tableName);
                            if (sourceRecs != null &&sourceRecs.Rows.Count > 0)
                            {
                                var recordCount = sourceRecs.Rows.Count.ToString();

                                // copy the valid fields into a new record...
                                for (importRec = 0; importRec <= sourceRecs.Rows.Count - 1; importRec++)
                                {
                                    gWait.ShowProgressBar("Importing " + Conversions.ToString(importRec + 1) + " of " + recordCount + "...");
                                    // As with labels, each source row yields a new row with no
                                    // lookup of an existing match.
                                    var newRec = targetTable.CreateNewRecord(true);

                                    int lastFieldIndex = fieldList.GetUpperBound(0);
                                    for (i = 0; i <= lastFieldIndex; i++)
                                    {
                                        switch (fieldList[i])
                                        {
                                            // System_Attachments_ID and File_Details are written
                                            // as empty text instead of being read from the source
                                            // row.
                                            case "System_Attachments_ID":
                                            case "File_Details":
                                                // leave these set to their default values...
                                                newRec[fieldList[i]] = "";
                                                break;
                                            // Every other field comes straight from the same-named
                                            // source column and must exist there.
                                            default:
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec][fieldList[i]];
                                                break;
                                        }
                                    }

                                    // save the record... 
                                    if (targetTable.SaveDataRow(ref newRec, true) > 0)
                                        returnCount += 1;

                                    // RELEASE RECORD
                                    newRec = null;
                                }
                            }
                        }
                    } while (false);
                }
            }
            catch (Exception ex)
            {
                // log it... and tell the caller there was a problem...
                gLogs.WriteToLog(ref ex);
                returnCount = -1;
            }
            finally
            {
                // release records...
                gWait.ShowProgressBar("");
                sourceRecs = null;
                fieldList = null;
                // Closes the attachments table even when the lookup or the read failed.
                gBase.CloseAppObject(gBase._tblSysAttach);
            }

            return returnCount;
        }


        /// <summary>
        /// Maps Address_Book rows onto the contacts table, where several columns have different
        /// names. It sets fixed starting values for fields the source lacks and carries the source
        /// KeyID onto each new contact.
        /// </summary>
        private static int ImportContacts(string importSourceConnString)
        {
            int returnCount = 0;

            // get the target table...
            bool newlyOpened = false;
            // The contacts table key comes from gApp rather than gBase, and the same key closes it
            // in finally.
            objContacts targetTable = (objContacts)gBase.ReferenceToTableObject(ref newlyOpened, gApp._tblContacts);

            string tableName = "Address_Book";
            string sqlSource = "SELECT * FROM " + tableName + " WHERE IsDeleted = 'No'";
            DataTable sourceRecs = null;
            string[] fieldList;
            int importRec;
            int i;

            try
            {
                if (targetTable != null)
                {
                    // find all fields common to both..
                    fieldList = targetTable._fldNames.Replace(mData.SystemFields + "|", "").Split('|');

                    do
                    {
                        if (importSourceConnString.Length > 0)
                        {
                            // get all the records from the source table...
                            gWait.ShowProgressBar("Looking for " + Strings.Replace(tableName, "_", " ") + " records...");
                            sourceRecs = gData.ReadDataTable(importSourceConnString, sqlSource, "", tableName);
                            if (sourceRecs != null &&sourceRecs.Rows.Count > 0)
                            {
                                var recordCount = sourceRecs.Rows.Count.ToString();

                                // copy the valid fields into a new record...
                                for (importRec = 0; importRec <= sourceRecs.Rows.Count - 1; importRec++)
                                {
                                    gWait.ShowProgressBar("Importing " + Conversions.ToString(importRec + 1) + " of " + recordCount + "...");
                                    // The new row's KeyID is set from the source right after
                                    // creation, before the field loop runs.
                                    DataRow newRec = targetTable.CreateNewRecord(true);

                                    // save the old keyID's... we could need them to update child tables... so they are temp values...
                                    newRec["KeyID"] = sourceRecs.Rows[importRec]["KeyID"];

                                    // If KeyID is also in the field list, the default branch
                                    // writes the same source value again.
                                    int lastFieldIndex = fieldList.GetUpperBound(0);
                                    for (i = 0; i <= lastFieldIndex; i++)
                                    {
                                        switch (fieldList[i])
                                        {
                                            // Renamed columns: each target field in this group
                                            // reads a differently named source column, for example
                                            // City_Name from City and Primary_Contact from
                                            // Contact_Name_1.
                                            case "City_Name":
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec]["City"];
                                                break;
                                            case "State_Name":
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec]["State"];
                                                break;
                                            case "Contact_Type":
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec]["Contact_Types"];
                                                break;
                                            case "Full_Address":
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec]["Mailing_Address"];
                                                break;
                                            case "Main_Email_Address":
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec]["Email_Address"];
                                                break;
                                            case "Is_Our_Company":
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec]["Our_Company"];
                                                break;
                                            case "Primary_Contact":
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec]["Contact_Name_1"];
                                                break;

                                            // These fields have no counterpart in the source and
                                            // start as empty text; Contacts_ID is among them, so
                                            // the new contact does not take the source's ID value.
                                            case "Alternate_Billing_Address":
                                            case "Customer_Year":
                                            case "Finance_Terms":
                                            case "Sales_Tax_No":
                                            case "Country_State":
                                            case "Copy_Tag":
                                            case "Contacts_ID":
                                            case "Alternate_Billing_ID":
                                            case "Alternate_Billing_KeyID":
                                                // leave these set to their default values...
                                                newRec[fieldList[i]] = "";
                                                break;
                                            // Every imported contact is marked as needing
                                            // attention, using the text 'Yes' in the same way the
                                            // other yes/no fields here use text.
                                            case "Needs_Attention":
                                                // leave these set to their default values...
                                                newRec[fieldList[i]] = "Yes";
                                                break;
                                            // Tax-exempt status always starts as 'No' instead of
                                            // being read from the source.
                                            case "Sales_Tax_Exempt":
                                                // leave these set to their default values...
                                                newRec[fieldList[i]] = "No";
                                                break;
                                            // Rates, link counts and age all start at zero.
                                            case "Discount_Rate_1":
                                            case "Discount_Rate_2":
                                            case "Commission_Rate_1":
                                            case "Commission_Rate_2":
                                            case "Contact_Links":
                                            case "Contact_Age":
                                                // leave these set to their default values...
                                                newRec[fieldList[i]] = 0;
                                                break;
                                            // The image and both birthday fields are set to
                                            // DBNull, so they hold no value on the imported
                                            // contact.
                                            case "Image_1":
                                            case "Contact_Birthday":
                                            case "Contact_Next_Birthday":
                                                // leave these set to their default values...
                                                newRec[fieldList[i]] = DBNull.Value;
                                                break;
                                            // Any target field not named above must exist with the
                                            // same name in Address_Book.
                                            default:
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec][fieldList[i]];
                                                break;
                                        }
                                    }

                                    // save the record... 
                                    if (targetTable.SaveDataRow(ref newRec, true) > 0)
                                        returnCount += 1;

                                    // RELEASE RECORD
                                    newRec = null;
                                }
                            }
                        }
                    } while (false);
                }
            }
            catch (Exception ex)
            {
                // log it... and tell the caller there was a problem...
                gLogs.WriteToLog(ref ex);
                // Contacts saved before an exception stay out of the reported total.
                returnCount = -1;
            }
            finally
            {
                // release records...
                gWait.ShowProgressBar("");
                sourceRecs = null;
                fieldList = null;
                // Closed with the gApp key that was used to open it.
                gBase.CloseAppObject(gApp._tblContacts);
            }

            return returnCount;
        }

        /// <summary>
        /// Copies Sticky_Notes rows as new system notes, remapping the note ID and the parent key
        /// fields.
        /// </summary>
        private static int ImportSystemNotes(string importSourceConnString)
        {
            int returnCount = 0;

            // get the target table...
            bool newlyOpened = false;
            // Uses the same objDesign cast as the labels target, but with the sticky-notes table
            // key.
            objDesign targetTable = (objDesign)gBase.ReferenceToTableObject(ref newlyOpened, gBase._tblSysNotes);

            string tableName = "Sticky_Notes";
            string sqlSource = "SELECT * FROM " + tableName + " WHERE IsDeleted = 'No'";
            DataTable sourceRecs = null;
            string[] fieldList;
            int importRec;
            int i;

            try
            {
                if (targetTable != null)
                {
                    // find all fields common to both..
                    fieldList = targetTable._fldNames.Replace(mData.SystemFields + "|", "").Split('|');

                    do
                    {
                        if (importSourceConnString.Length > 0)
                        {
                            // get all the records from the source table...
                            gWait.ShowProgressBar("Looking for " + Strings.Replace(tableName, "_", " ") + " records...");
                            sourceRecs = gData.ReadDataTable(importSourceConnString, sqlSource, "", tableName);
                            if (sourceRecs != null &&sourceRecs.Rows.Count > 0)
                            {
                                var recordCount = sourceRecs.Rows.Count.ToString();

                                // copy the valid fields into a new record...
                                for (importRec = 0; importRec <= sourceRecs.Rows.Count - 1; importRec++)
                                {
                                    gWait.ShowProgressBar("Importing " + Conversions.ToString(importRec + 1) + " of " + recordCount + "...");
                                    var newRec = targetTable.CreateNewRecord(true);

                                    int lastFieldIndex = fieldList.GetUpperBound(0);
                                    for (i = 0; i <= lastFieldIndex; i++)
                                    {
                                        switch (fieldList[i])
                                        {
                                            // The note's own ID comes from the source's
                                            // Sticky_Notes_ID column.
                                            case "System_Notes_ID":
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec]["Sticky_Notes_ID"];
                                                break;
                                            // Parent_KeyID takes the source row's KeyID column.
                                            case "Parent_KeyID":
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec]["KeyID"];
                                                break;
                                            // ParentIDField is written as empty text, not copied
                                            // from the source.
                                            case "ParentIDField":
                                                newRec[fieldList[i]] = "";
                                                break;
                                            // The remaining fields, text included, are copied by
                                            // name from the source row.
                                            default:
                                                newRec[fieldList[i]] = sourceRecs.Rows[importRec][fieldList[i]];
                                                break;
                                        }
                                    }

                                    // save the record... 
                                    if (targetTable.SaveDataRow(ref newRec, true) > 0)
                                        returnCount += 1;

                                    // RELEASE RECORD
                                    newRec = null;
                                }
                            }
                        }
                    } while (false);
                }
            }
            catch (Exception ex)
            {
                // log it... and tell the caller there was a problem...
                gLogs.WriteToLog(ref ex);
                returnCount = -1;
            }
            finally
            {
                // release records...
                gWait.ShowProgressBar("");
                sourceRecs = null;
                fieldList = null;
                // Closes the sticky-notes table on every path.
                gBase.CloseAppObject(gBase._tblSysNotes);
            }

            return returnCount;
        }


        /// <summary>
        /// Imports two tables into one count: Appraisals first, then Appraisal_Items, each with its
        /// own target object. The items part runs even if the appraisals target was null. A failure
        /// in either part replaces the combined count with -1.
        /// </summary>
        private static int ImportAppraisals(string importSourceConnString)
        {
            int returnCount = 0;

            // get the target table...
            bool newlyOpened = false;
            // Like contacts, the appraisals table key comes from gApp.
            objAppraisal targetTable = (objAppraisal)gBase.ReferenceToTableObject(ref newlyOpened, gApp._tblAppraisals);

            string tableName = "Appraisals";
            string sqlSource = "SELECT * FROM " + tableName + " WHERE IsDeleted = 'No'";
            DataTable sourceRecs = null;
            string[] fieldList;
            int importRec;
            int i;

            try
            {
                if (targetTable != null)
                {
                    // find all fields common to both..
                    fieldList = targetTable._fldNames.Replace(mData.SystemFields + "|", "").Split('|');

                    // There is no do/while wrapper here; the empty-string check alone decides
                    // whether the source is read.
                    if (importSourceConnString.Length > 0)
                    {
                        // get all the records from the source table...
                        gWait.ShowProgressBar("Looking for " + Strings.Replace(tableName, "_", " ") + " records...");
                        sourceRecs = gData.ReadDataTable(importSourceConnString, sqlSource, "", tableName);
                        if (sourceRecs != null &&sourceRecs.Rows.Count > 0)
                        {
                            var recordCount = sourceRecs.Rows.Count.ToString();

                            // copy the valid fields into a new record...
                            for (importRec = 0; importRec <= sourceRecs.Rows.Count - 1; importRec++)
                            {
                                gWait.ShowProgressBar("Importing " + Conversions.ToString(importRec + 1) + " of " + recordCount + "...");
                                // Every source appraisal becomes a new row; no existing appraisal
                                // is looked up.
                                DataRow newRec = targetTable.CreateNewRecord(true);
                                // KeyID is copied before the field loop, as in the contacts
                                // import, and the items below keep theirs the same way.
                                newRec["KeyID"] = sourceRecs.Rows[importRec]["KeyID"];

                                int lastFieldIndex = fieldList.GetUpperBound(0);
                                for (i = 0; i <= lastFieldIndex; i++)
                                {
                                    switch (fieldList[i])
                                    {
                                        // Customer_Name is blanked, and Appraisal_Title below is
                                        // set to the fixed text "Appraisal" for every row.
                                        case "Customer_Name":
                                            newRec[fieldList[i]] = "";
                                            break;
                                        // The contact link fields are read from the source's
                                        // Address_Book_ID and Address_Book_KeyID columns; because
                                        // contacts were imported with their source KeyID,
                                        // Contacts_KeyID names the same key value the imported
                                        // contact carries.
                                        case "Contacts_ID":
                                            newRec[fieldList[i]] = sourceRecs.Rows[importRec]["Address_Book_ID"];
                                            break;
                                        case "Contacts_KeyID":
                                            newRec[fieldList[i]] = sourceRecs.Rows[importRec]["Address_Book_KeyID"];
                                            break;
                                        case "Appraisal_Title":
                                            newRec[fieldList[i]] = "Appraisal";
                                            break;
                                        default:
                                            newRec[fieldList[i]] = sourceRecs.Rows[importRec][fieldList[i]];
                                            break;
                                    }
                                }

                                // save the record... 
                                if (targetTable.SaveDataRow(ref newRec, true) > 0)
                                    returnCount += 1;

                                // RELEASE RECORD
                                newRec = null;
                            }
                        }
                    }
                }

                // release the table...
                gBase.CloseAppObject(gApp._tblAppraisals);

                // find all fields common to both..
                objAppraisalItms targetTable2 = (objAppraisalItms)gBase.ReferenceToTableObject(ref newlyOpened, gApp._tblAppraisalItems);
                // The items half reuses tableName, sqlSource, sourceRecs and fieldList, and the
                // appraisals table has already been closed by this point.
                tableName = "Appraisal_Items";
                sqlSource = "SELECT * FROM " + tableName + " WHERE IsDeleted = 'No'";
                // Cleared so the appraisal rows are no longer referenced while the items are read.
                sourceRecs = null;
                // If the items target is null, only the appraisal count is returned.
                if (targetTable2 != null)
                {
                    // The field list is rebuilt from the items table's own names, so the appraisal
                    // list is not reused for items.
                    fieldList = targetTable2._fldNames.Replace(mData.SystemFields + "|", "").Split('|');

                    if (importSourceConnString.Length > 0)
                    {
                        // get all the records from the source table...
                        gWait.ShowProgressBar("Looking for " + Strings.Replace(tableName, "_", " ") + " records...");
                        sourceRecs = gData.ReadDataTable(importSourceConnString, sqlSource, "", tableName);
                        if (sourceRecs != null &&sourceRecs.Rows.Count > 0)
                        {
                            var recordCount = sourceRecs.Rows.Count.ToString();

                            // copy the valid fields into a new record...
                            for (importRec = 0; importRec <= sourceRecs.Rows.Count - 1; importRec++)
                            {
                                gWait.ShowProgressBar("Importing " + Conversions.ToString(importRec + 1) + " of " + recordCount + "...");
                                // Each item is added as a new row with its source KeyID set before
                                // the fields are copied.
                                DataRow newRec = targetTable2.CreateNewRecord(true);
                                newRec["KeyID"] = sourceRecs.Rows[importRec]["KeyID"];

                                int lastFieldIndex = fieldList.GetUpperBound(0);
                                // Items have no field mapping: every listed target field is copied
                                // straight from the same-named source column.
                                for (i = 0; i <= lastFieldIndex; i++)
                                    newRec[fieldList[i]] = sourceRecs.Rows[importRec][fieldList[i]];

                                // save the record... 
                                if (targetTable2.SaveDataRow(ref newRec, true) > 0)
                                    returnCount += 1;

                                // RELEASE RECORD
                                newRec = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // log it... and tell the caller there was a problem...
                gLogs.WriteToLog(ref ex);
                // Replaces the combined count, so appraisals saved before a failure in the items
                // part are not reported.
                returnCount = -1;
            }
            finally
            {
                // release records...
                gWait.ShowProgressBar("");
                sourceRecs = null;
                fieldList = null;
                // The appraisals table is closed here too, in case a failure skipped its close
                // after its own loop.
                gBase.CloseAppObject(gApp._tblAppraisals);
                // Closes the items table on every path, including when the items lookup was never
                // reached because of an earlier exception.
                gBase.CloseAppObject(gApp._tblAppraisalItems);
            }

            // Returns appraisals plus items saved; for example, 5 appraisals with 20 items gives
            // 25.
            return returnCount;
        }
    }
}
