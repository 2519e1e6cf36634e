/*
 * Rebinds Crystal Reports tables and subreport tables to a local XML file and schema, removes or
 * hides a cover-sheet header, translates static report text, exports a report to disk and hands a
 * mail request to an external client program. Translation needs LoadSRSTranslations to run first
 * so the shared CCIObject exists. ApplyTranslation12 then walks sections and subreports, and
 * GetTranslateText asks GetUserDefined whether the text object's name maps to a prompt held in the
 * nested COMPRF classes before it falls back to getTranslation. GetUserDefined signals a match
 * through the static hasUserDefined flag. SendEmail asks getEmailClientName which program to
 * start.
 */
using System;
using System.Windows.Forms;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Xml;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.Controllers;
using CrystalDecisions.ReportAppServer.DataDefModel;
using BrasaTra;


namespace BrasaTra
{
	/// <summary>
	/// Every member is static, so the translation object, the user-defined flag and the COMPRF
	/// values are shared by all reports processed in the process.
	/// </summary>
	public static class SRSReport
	{
		/// <summary>
		/// Rebinds every main-report table whose connection is of the CRQE kind to the given XML
		/// and schema files, then does the same for each subreport, looked up by name, through
		/// SetSubReportDataSource. Both paths are stored unchanged in the logon property bag and
		/// joined with a single space into the server description, so they are expected to be
		/// complete file locations.
		/// </summary>
		public static void SetDataSource(ref ReportDocument _ReportDocument, string SchemaFile, string XmlFile, string[] SubReportNames)
		{
			try
			{
				ISCDReportClientDocument _ClientDoc = _ReportDocument.ReportClientDocument;
				CrystalDecisions.ReportAppServer.Controllers.DatabaseController _DatabaseController = _ReportDocument.ReportClientDocument.DatabaseController;
				CrystalDecisions.ReportAppServer.DataDefModel.ConnectionInfo _ConnectionInfo;
				ISCRPropertyBag _Properties;
				ISCRTable _TableCloneRead;
				ISCRTable _Table;
				int index;
				string subRepName;
				// Each table is replaced rather than edited in place: the clone receives the new
				// connection attributes and SetTableLocation swaps it in for the original table.
				foreach (ISCRTable _Table_loopVariable in _DatabaseController.Database.Tables)
				{
					_Table = _Table_loopVariable;
					_TableCloneRead = _Table.Clone(true);
					_ConnectionInfo = _TableCloneRead.ConnectionInfo;
					_Properties = _ConnectionInfo.Attributes;

					// Tables with any other connection kind keep the connection they were designed
					// with.
					if (_ConnectionInfo.Kind == CrConnectionInfoKindEnum.crConnectionInfoKindCRQE)
					{
						// The two file locations go into a nested property bag under fixed key
						// names, and that bag is attached to the clone's attributes under
						// QE_LogonProperties.
						ISCRPropertyBag _Port = new PropertyBagClass();
						_Port.Add("Local Schema File", SchemaFile);
						_Port.Add("Local XML File", XmlFile);

						_Properties["QE_LogonProperties"] = _Port;
						// Example: XmlFile "data.xml" and SchemaFile "data.xsd" give the
						// description "data.xml data.xsd".
						_Properties["QE_ServerDescription"] = XmlFile + " " + SchemaFile;
						try
						{
							// A failed relocation is swallowed, so that table stays on its old
							// location and the loop moves on; the caller gets no signal of it.
							_DatabaseController.SetTableLocation(_Table, _TableCloneRead);
						}
						catch (Exception)
						{
						}
					}
				}

				// Subreport tables are reached through a separate database fetched per subreport
				// name in SetSubReportDataSource, so each subreport is handled in its own call.
				if (_ReportDocument.Subreports.Count > 0)
				{
					for (index = 0; index < _ReportDocument.Subreports.Count; index++)
					{
						subRepName = _ReportDocument.Subreports[index].Name;
						SetSubReportDataSource(_ReportDocument, SchemaFile, XmlFile, subRepName);
					}
				}

			}
			catch (Exception exc)
			{
				// Any failure outside the per-table try, for example a null report document,
				// reaches the caller.
				throw exc;
			}
		}

		/// <summary>
		/// Applies the same rebinding as the main-report loop to one subreport's database, but a
		/// table qualifies only when its QE_DatabaseType attribute reads "xml and web services" and
		/// its connection kind is CRQE.
		/// </summary>
		private static void SetSubReportDataSource(ReportDocument _ReportDocument, string SchemaFile, string XmlFile, string SubRepName)
		{
			try
			{
				CrystalDecisions.ReportAppServer.DataDefModel.ConnectionInfo _ConnectionInfo;
				ISCRPropertyBag _Port;
				ISCRPropertyBag _Properties;
				ISCRTable _TableCloneRead;
				ISCRTable _Table;
				foreach (ISCRTable _Table_loopVariable in ((ISCRDatabase)_ReportDocument.ReportClientDocument.SubreportController.GetSubreportDatabase(SubRepName)).Tables)
				{
					_Table = _Table_loopVariable;
					_TableCloneRead = _Table.Clone(true);
					_ConnectionInfo = _TableCloneRead.ConnectionInfo;
					_Properties = _ConnectionInfo.Attributes;
					// The attribute value is lower-cased before comparing, so "XML and Web
					// Services" matches too; tables of any other database type in the subreport
					// keep their connection.
					if (_ConnectionInfo.Attributes["QE_DatabaseType"].ToString().ToLower() == "xml and web services" && _ConnectionInfo.Kind == CrConnectionInfoKindEnum.crConnectionInfoKindCRQE)
					{
						_Port = new PropertyBagClass();
						_Port.Add("Local Schema File", SchemaFile);
						_Port.Add("Local XML File", XmlFile);

						_Properties["QE_LogonProperties"] = _Port;
						_Properties["QE_ServerDescription"] = XmlFile + " " + SchemaFile;
						try
						{
							// The swap goes through SubreportController with the subreport name,
							// so it applies to that subreport's table; failures are swallowed per
							// table as in the main loop.
							_ReportDocument.ReportClientDocument.SubreportController.SetTableLocation(SubRepName, _Table, _TableCloneRead);
						}
						catch (Exception)
						{
						}
					}
				}
			}
			catch (Exception exc)
			{

				throw exc;
			}
		}


		/// <summary>
		/// Does nothing when PrintCoverSheet is true or the document is null. Otherwise it removes
		/// sections found to hold an object named zzzreportoptions, then suppresses the first
		/// report-header section still present so it is not shown.
		/// </summary>
		public static void ApplyRemoveCoverSheet(ref ReportDocument _ReportDocument, bool PrintCoverSheet)
		{
			try
			{
				//if the _ReportDocument is nothing the get out
				if (_ReportDocument == null)
					return;

				if (PrintCoverSheet == false)
				{
					CrystalDecisions.ReportAppServer.ReportDefModel.Section crSection;
					ISCDReportClientDocument _ClientDoc = _ReportDocument.ReportClientDocument;
					int index;
					// The marker object is looked up by name in the engine's view of each section,
					// but the section removed is the one at the same index in the client
					// document's report-header area.
					for (index = 0; index < _ReportDocument.ReportDefinition.Sections.Count; index++)
					{
						try
						{
							if (_ReportDocument.ReportDefinition.Sections[index].ReportObjects["zzzreportoptions"] != null)
							{
								crSection = _ClientDoc.ReportDefController.ReportDefinition.ReportHeaderArea.Sections[index];
								_ClientDoc.ReportDefController.ReportSectionController.Remove(crSection);
								_ReportDocument.Refresh();
							}
						}
						catch (Exception)
						{
							// Any exception, from the name lookup or the removal, ends the whole
							// scan instead of skipping to the next section; the suppression step
							// below still runs.
							break;
						}
					}

					// Only the first ReportHeader section is suppressed because of the break; a
					// report with no such section is left as it is.
					foreach (Section _Section in _ReportDocument.ReportDefinition.Sections)
					{
						if (_Section.Kind == AreaSectionKind.ReportHeader)
						{
							_Section.SectionFormat.EnableSuppress = true;
							break;
						}
					}

				}
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		public static string UserCode;

		// for user language translation
		private static bool hasUserDefined = false;
		/// <summary>
		/// Holds the result of the most recent GetUserDefined call made by GetTranslateText. Like
		/// hasUserDefined it is static, so it is shared by every translation call in the process
		/// and only meaningful right after the lookup that set it.
		/// </summary>
		private static string _strGetUserDefined = string.Empty;

		/// <summary>
		/// Stays null until LoadSRSTranslations creates it; while null, the call in getTranslation
		/// throws, is caught, and the text comes back untranslated.
		/// </summary>
		private static sysproreportingservices.sysproreportingservices CCIObject = null;

		/// <summary>
		/// Must run before ApplyTranslation12 for any dictionary translation to happen. Each call
		/// replaces the shared object with a new one, sets client-server or client-only mode from
		/// the flag, and loads the given language. All failures are swallowed: if creation fails
		/// the previous object, or null, stays in place; if only the load fails, the new object is
		/// kept.
		/// </summary>
		public static void LoadSRSTranslations(string LanguageCode, bool ClientServer)
		{
			try
			{
				CCIObject = new sysproreportingservices.sysproreportingservicesClass();
				if (ClientServer)
				{
					CCIObject.ClientServer = sysproreportingservices.ClientServer.ClientServer;
				}
				else
				{
					CCIObject.ClientServer = sysproreportingservices.ClientServer.Client;
				}
				CCIObject.LoadTranslation(LanguageCode);

			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Translates static text in every section of the report and, recursively, of each
		/// subreport it contains, writing the result back into each TextObject. Only text objects
		/// are changed, and any whose name starts with notrans is left alone.
		/// </summary>
		public static void ApplyTranslation12(ref ReportDocument _ReportDocument)
		{
			try
			{
				//if the _ReportDocument is nothing the get out
				if (_ReportDocument == null)
					return;

	            ReportObjects _ReportObjects;
	            SubreportObject _Subreport;
	            ReportDocument _SubreportDocument = new ReportDocument();
	            Section _Section;
	            foreach (Section _Section_loopVariable in _ReportDocument.ReportDefinition.Sections)
				{
					_Section = _Section_loopVariable;
					// Get the ReportObjects collection.
					_ReportObjects = _Section.ReportObjects;
					// Use the For Each...Next to enumerate all
					// the objects in the collection.
					foreach (ReportObject _ReportObject in _ReportObjects)
					{
						// Switch on the type of the current ReportObject.
						switch (_ReportObject.Kind)
						{
							// Each subreport is opened by name and processed with the same rules
							// before the section's own text objects, so nested subreports are
							// translated depth-first.
							case ReportObjectKind.SubreportObject:
								_Subreport = (SubreportObject)_ReportObject;
								_SubreportDocument = _Subreport.OpenSubreport(_Subreport.SubreportName);
								ApplyTranslation12(ref _SubreportDocument);
								break;
						}
					}

	                int iCount;
	                TextObject _Text;
	                // Walks the same collection by position; any object that is not a TextObject
	                // is passed over.
	                for (iCount = 0; iCount < _Section.ReportObjects.Count; iCount++)
					{
	                    if (_Section.ReportObjects[iCount] is TextObject)
	                    {
	                        try
	                        {
	                            _Text = (TextObject)_Section.ReportObjects[iCount];
	                            // The name is lower-cased first, so NoTrans_Title and notransTitle
	                            // are both kept exactly as designed.
	                            if (_Text.Name.ToLower().StartsWith("notrans"))
	                            {
	                                continue;
	                            }

	                            if (_Text.Name.ToLower().StartsWith("notrans"))
	                            {
	                                continue;
	                            }

	                            //translating text in objects that do not grow i.e. info boxes is OK
	                            if (!_Text.ObjectFormat.EnableCanGrow)
	                            {
	                                //text with brackets is data enclosed in the [] or {} characters and is not translated
	                                if (!_Text.Text.Contains("[") && !_Text.Text.Contains("]") && !_Text.Text.Contains("{") && !_Text.Text.Contains("}") && !_Text.Text.Contains("PageNumber"))
	                                    _Text.Text = GetTranslateText(_Text.Text, _Text.Name);
	                            }
	                            else
	                            {
	                                //translating text in objects that grow may be dangerous i.e. header details section and we may want to omit the translation
	                                if (!_Text.Text.Contains("{") && !_Text.Text.Contains("}"))
	                                {
	                                    // For can-grow objects only braces block translation;
	                                    // square brackets and PageNumber pass through here, unlike
	                                    // the fixed-size branch above.
	                                    _Text.Text = GetTranslateText(_Text.Text, _Text.Name);
	                                }
	                            }

	                        }
	                        catch (Exception)
	                        {
	                            // A failure on one text object leaves its text unchanged and moves
	                            // on to the next object.
	                            continue;
	                        }
	                    }
	                }

	            }
			}
			catch (Exception exc)
			{
				// Failures outside the per-object try, such as opening a subreport, stop the
				// remaining sections and reach the caller.
				throw exc;
			}
		}

		/// <summary>
		/// Returns the text to show for one text object: the configured prompt when the object's
		/// name maps to a user-defined prompt whose value is not empty, otherwise the dictionary
		/// translation of the text. Leading and trailing whitespace is removed before either check.
		/// </summary>
		private static string GetTranslateText(string transText, string textName)
		{
			try
			{
                transText = transText.TrimStart().TrimEnd();
                // Reset before the lookup so a match left from an earlier object cannot carry over
                // to this one.
                hasUserDefined = false;
				_strGetUserDefined = GetUserDefined(transText, textName);
				// A name that maps to a prompt whose configured value is still empty falls through
				// to normal translation of the text, so the design-time label is kept until COMPRF
				// has been filled.
				if (hasUserDefined == true && _strGetUserDefined != "")
				{
					transText = _strGetUserDefined;
					return transText;
				}

				// Length is taken from the trimmed text and is later compared with a position in
				// the expanded string.
				int length = transText.Length;

				// first check whether we are dealing with a blank line in the Alerts List or a blank field in the Details area
				// if so simply return the blank text
				if (length == 0)
				{
					return transText;
				}

				//first check if the string has an \n and \r in it
				//if wee do, we need to remove first then do a get translation on only the text
				//then put the crlf back on it
				if (transText.Contains("\n") && transText.Contains("\r"))
				{
					//replace the \r\n with the moc values
					string strReplace;
					// Only text holding both a \r and a \n reaches this branch; text with a lone
					// \n goes to the plain translation below with the break still inside. Each \n
					// becomes &n and each \r becomes &r, so a CRLF pair shows up as the
					// four-character marker &r&n.
					strReplace = transText.Replace("\n", "&n");
					strReplace = strReplace.Replace("\r", "&r");
					//now look for the start and end of the moc values(&r&n)
					int intStartPos;
					// Example: "Line one\r\nLine two" is 18 characters; after replacement it reads
					// "Line one&r&nLine two" with the marker at 8, which is neither 0 nor 16, so
					// the last branch joins the lines with a space and translates "Line one Line
					// two".
					intStartPos = strReplace.IndexOf("&r&n");
					//there should only be 1
					if (intStartPos == 0)
					{
						//replace the values with blanks
						strReplace = strReplace.Replace("&r&n", "");
						//translate
						strReplace = getTranslation(strReplace, false);
						//put the crlf at the start of the text
						return "\r\n" + strReplace;
					}
					else if (intStartPos == length - 2)
					{
						//replace the values with blanks
						strReplace = strReplace.Replace("&r&n", "");
						//translate
						strReplace = getTranslation(strReplace, false);
						//put the crlf at the end of the text
						return strReplace + "\r\n";
					}
					else
					{
						//replace the values with blanks
						strReplace = strReplace.Replace("&r&n", " ");
						//translate
						return getTranslation(strReplace, false);
					}
				}
				else
				{
					// Text without a CRLF pair is translated in one piece, with ampersands passed
					// through as they are.
					transText = getTranslation(transText, false);
					return transText;
				}

			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		/// <summary>
		/// Maps a text object's name, by case-insensitive prefix, to a user-defined prompt held in
		/// COMPRF and sets hasUserDefined when a prefix matches. Checks run top to bottom and the
		/// first match wins, so a longer name that begins with an earlier prefix gets the earlier
		/// prompt. With no match it returns transText unchanged and the flag stays false; a null
		/// textName throws to the caller.
		/// </summary>
		public static string GetUserDefined(string transText, string textName)
		{
            //we need a verlay here to look if any of the comprf prompts are used.

            //AP Prompts
            try
            {
                hasUserDefined = false;
                // Because these are prefix tests, a name such as APField1_Label also maps to the
                // AP Field1 prompt.
                if (textName.ToLower().StartsWith("apfield1"))
                {
                    hasUserDefined = true;
                    return COMPRF.AP.UserDefinedPrompts.Field1;
                }

                if (textName.ToLower().StartsWith("apfield2"))
                {
                    hasUserDefined = true;
                    return COMPRF.AP.UserDefinedPrompts.Field2;
                }

                if (textName.ToLower().StartsWith("arfield1"))
                {
                    hasUserDefined = true;
                    return COMPRF.AR.UserDefinedPrompts.Field1;
                }

                if (textName.ToLower().StartsWith("arfield2"))
                {
                    hasUserDefined = true;
                    return COMPRF.AR.UserDefinedPrompts.Field2;
                }

                // The extra test keeps names starting assaltvaluation10, which also start with
                // assaltvaluation1, from taking this prompt; without it AltValuation10 would never
                // be reached.
                if (textName.ToLower().StartsWith("assaltvaluation1") && !textName.ToLower().StartsWith("assaltvaluation10"))
                {
                    hasUserDefined = true;
                    return COMPRF.ASS.UserDefinedPrompts.AltValuation1;
                }

                if (textName.ToLower().StartsWith("assaltvaluation2"))
                {
                    hasUserDefined = true;
                    return COMPRF.ASS.UserDefinedPrompts.AltValuation2;
                }

                if (textName.ToLower().StartsWith("assaltvaluation3"))
                {
                    hasUserDefined = true;
                    return COMPRF.ASS.UserDefinedPrompts.AltValuation3;
                }

                if (textName.ToLower().StartsWith("assaltvaluation4"))
                {
                    hasUserDefined = true;
                    return COMPRF.ASS.UserDefinedPrompts.AltValuation4;
                }

                if (textName.ToLower().StartsWith("assaltvaluation5"))
                {
                    hasUserDefined = true;
                    return COMPRF.ASS.UserDefinedPrompts.AltValuation5;
                }

                if (textName.ToLower().StartsWith("assaltvaluation6"))
                {
                    hasUserDefined = true;
                    return COMPRF.ASS.UserDefinedPrompts.AltValuation6;
                }

                if (textName.ToLower().StartsWith("assaltvaluation7"))
                {
                    hasUserDefined = true;
                    return COMPRF.ASS.UserDefinedPrompts.AltValuation7;
                }

                if (textName.ToLower().StartsWith("assaltvaluation8"))
                {
                    hasUserDefined = true;
                    return COMPRF.ASS.UserDefinedPrompts.AltValuation8;
                }

                if (textName.ToLower().StartsWith("assaltvaluation9"))
                {
                    hasUserDefined = true;
                    return COMPRF.ASS.UserDefinedPrompts.AltValuation9;
                }

                // Reached only because the first valuation test excludes this prefix.
                if (textName.ToLower().StartsWith("assaltvaluation10"))
                {
                    hasUserDefined = true;
                    return COMPRF.ASS.UserDefinedPrompts.AltValuation10;
                }

                if (textName.ToLower().StartsWith("eftsupplierfield1"))
                {
                    hasUserDefined = true;
                    return COMPRF.EFT.UserDefinedPrompts.ApSupplierEFT.Field1;
                }

                if (textName.ToLower().StartsWith("eftsupplierfield2"))
                {
                    hasUserDefined = true;
                    return COMPRF.EFT.UserDefinedPrompts.ApSupplierEFT.Field2;
                }

                if (textName.ToLower().StartsWith("eftcashbookfield1"))
                {
                    hasUserDefined = true;
                    return COMPRF.EFT.UserDefinedPrompts.CashBookEFT.Field1;
                }

                if (textName.ToLower().StartsWith("eftcashbookfield2"))
                {
                    hasUserDefined = true;
                    return COMPRF.EFT.UserDefinedPrompts.CashBookEFT.Field2;
                }



                if (textName.ToLower().StartsWith("eccreleaseprompt"))
                {
                    hasUserDefined = true;
                    return COMPRF.BOM.ECC.UserDefinedPrompts.ReleasePrompt;
                }

                if (textName.ToLower().StartsWith("eccrevisionprompt"))
                {
                    hasUserDefined = true;
                    return COMPRF.BOM.ECC.UserDefinedPrompts.RevisionPrompt;
                }

                // Neither short prefix starts with the longer ECC prefixes tested above, so the
                // order of these four ECC checks does not change which one matches.
                if (textName.ToLower().StartsWith("eccshortreleaseprompt"))
                {
                    hasUserDefined = true;
                    return COMPRF.BOM.ECC.UserDefinedPrompts.ShortReleasePrompt;
                }

                if (textName.ToLower().StartsWith("eccshortrevisionprompt"))
                {
                    hasUserDefined = true;
                    return COMPRF.BOM.ECC.UserDefinedPrompts.ShortRevisionPrompt;
                }

                if (textName.ToLower().StartsWith("invstockcodefield1"))
                {
                    hasUserDefined = true;
                    return COMPRF.INV.UserDefinedPrompts.StockCodes.Field1;
                }

                if (textName.ToLower().StartsWith("invstockcodefield2"))
                {
                    hasUserDefined = true;
                    return COMPRF.INV.UserDefinedPrompts.StockCodes.Field2;
                }

                if (textName.ToLower().StartsWith("invstockcodefield3"))
                {
                    hasUserDefined = true;
                    return COMPRF.INV.UserDefinedPrompts.StockCodes.Field3;
                }

                if (textName.ToLower().StartsWith("invstockcodefield4"))
                {
                    hasUserDefined = true;
                    return COMPRF.INV.UserDefinedPrompts.StockCodes.Field4;
                }

                if (textName.ToLower().StartsWith("invstockcodefield5"))
                {
                    hasUserDefined = true;
                    return COMPRF.INV.UserDefinedPrompts.StockCodes.Field5;
                }

                if (textName.ToLower().StartsWith("invwarehousefield1"))
                {
                    hasUserDefined = true;
                    return COMPRF.INV.UserDefinedPrompts.Warehouses.Field1;
                }

                if (textName.ToLower().StartsWith("invwarehousefield2"))
                {
                    hasUserDefined = true;
                    return COMPRF.INV.UserDefinedPrompts.Warehouses.Field2;
                }

                if (textName.ToLower().StartsWith("invwarehousefield3"))
                {
                    hasUserDefined = true;
                    return COMPRF.INV.UserDefinedPrompts.Warehouses.Field3;
                }

                if (textName.ToLower().StartsWith("invalternatekeyfield1"))
                {
                    hasUserDefined = true;
                    return COMPRF.INV.UserDefinedPrompts.AlternateKeys.Field1;
                }

                if (textName.ToLower().StartsWith("invalternatekeyfield2"))
                {
                    hasUserDefined = true;
                    return COMPRF.INV.UserDefinedPrompts.AlternateKeys.Field2;
                }


                if (textName.ToLower().StartsWith("cmsuserfield1"))
                {
                    hasUserDefined = true;
                    return COMPRF.CMS.UserDefinedPrompts.Field1;
                }


                if (textName.ToLower().StartsWith("cmsuserfield2"))
                {
                    hasUserDefined = true;
                    return COMPRF.CMS.UserDefinedPrompts.Field2;
                }


                if (textName.ToLower().StartsWith("cmsuserfield3"))
                {
                    hasUserDefined = true;
                    return COMPRF.CMS.UserDefinedPrompts.Field3;
                }


                if (textName.ToLower().StartsWith("cmsuserfield4"))
                {
                    hasUserDefined = true;
                    return COMPRF.CMS.UserDefinedPrompts.Field4;
                }


                if (textName.ToLower().StartsWith("cmsuserfield5"))
                {
                    hasUserDefined = true;
                    return COMPRF.CMS.UserDefinedPrompts.Field5;
                }


                // These read the ABCosting prompt fields, not the same-named fields inside
                // BOM.ECC.UserDefinedPrompts.
                if (textName.ToLower().StartsWith("abcostingfield1"))
                {
                    hasUserDefined = true;
                    return COMPRF.BOM.ABCosting.UserDefinedPrompts.abCostingField1;
                }


                if (textName.ToLower().StartsWith("abcostingfield2"))
                {
                    hasUserDefined = true;
                    return COMPRF.BOM.ABCosting.UserDefinedPrompts.abCostingField2;
                }


                if (textName.ToLower().StartsWith("abcostingfield3"))
                {
                    hasUserDefined = true;
                    return COMPRF.BOM.ABCosting.UserDefinedPrompts.abCostingField3;
                }


                // Joins two ECC prompts with a slash: short revision "Rev" and short release "Rel"
                // give "Rev/Rel". If both are empty the result is "/", which is not empty, so
                // GetTranslateText uses it as it is.
                if (textName.ToLower().StartsWith("shortrevrelprompt"))
                {
                    hasUserDefined = true;
                    return COMPRF.BOM.ECC.UserDefinedPrompts.ShortRevisionPrompt + "/" + COMPRF.BOM.ECC.UserDefinedPrompts.ShortReleasePrompt;
                }


                // The actfield prefixes read the ActField values of the CMS group.
                if (textName.ToLower().StartsWith("actfield1"))
                {
                    hasUserDefined = true;
                    return COMPRF.CMS.UserDefinedPrompts.ActField1;
                }


                if (textName.ToLower().StartsWith("actfield2"))
                {
                    hasUserDefined = true;
                    return COMPRF.CMS.UserDefinedPrompts.ActField2;
                }


                if (textName.ToLower().StartsWith("actfield3"))
                {
                    hasUserDefined = true;
                    return COMPRF.CMS.UserDefinedPrompts.ActField3;
                }

                //Not user defined
                hasUserDefined = false;
                // GetTranslateText uses this return value only when the flag is set, so on this
                // path the caller goes on to translate its own text instead.
                return transText;

            }
            catch (Exception exc)
            {
                throw exc;
            }

        }

		/// <summary>
		/// Returns the dictionary translation from the shared CCIObject, or the input unchanged if
		/// the call throws for any reason, including CCIObject still being null. With
		/// StripAmpersend true, each &amp; is sent as ~ and every ~ in the result is turned back
		/// into &amp;.
		/// </summary>
		public static string getTranslation(string StringToTranslate, bool StripAmpersend)
		{
			try
			{
				if (StripAmpersend)
				{
					// if the value is meant to be a & strip it to a temp character don't want
					// to confuse the translation
					string Result;
                    // Example: "Save & Exit" is sent as "Save ~ Exit"; if it comes back unchanged
                    // the caller receives "Save & Exit". A ~ that was already in the input also
                    // comes back as &.
                    Result = CCIObject.Translate(StringToTranslate.Replace("&", "~"));
					// go from temp character
					return Result.Replace("~", "&");
				}
				else
				{
					// return normal translate
					return CCIObject.Translate(StringToTranslate);
				}

			}
			catch (Exception)
			{
				return StringToTranslate;
			}
		}

		/// <summary>
		/// Exports the document to a file named from PathOnClient, a fixed base name and an
		/// extension chosen by SelectedIndex, and returns that full name. PathOnClient is
		/// concatenated directly, so it has to end with a directory separator for the file to land
		/// inside that folder.
		/// </summary>
		public static string ExportPreviewDocument(ReportDocument emailDoc, int SelectedIndex, string PathOnClient)
		{
			try
			{
				string strFileName = PathOnClient + "BELMEVEL Report.";
				ExportFormatType exportType = ExportFormatType.CrystalReport;
				// Indexes 0 to 4 select rpt, pdf, htm, xls and rtf. Any other index leaves the
				// name ending in a bare dot and the format as a Crystal report file.
				switch (SelectedIndex)
				{
					//rpt
					case 0:
						strFileName += "rpt";
						exportType = ExportFormatType.CrystalReport;
						break;
					//pdf
					case 1:
						strFileName += "pdf";
						exportType = ExportFormatType.PortableDocFormat;
						break;
					//html
					case 2:
						strFileName += "htm";
						exportType = ExportFormatType.HTML40;
						break;
					case 3:
						strFileName += "xls";
						exportType = ExportFormatType.Excel;
						break;
				//rtf
					case 4:
						strFileName += "rtf";
						exportType = ExportFormatType.RichText;
						break;
				}

				// An existing file of the same name is written over by the export; errors are
				// rethrown with their original stack trace.
				emailDoc.ExportToDisk(exportType, strFileName);
				return strFileName;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Builds an XML description of one mail item, saves it as Email.xml in the temp folder and
		/// starts the program named by getEmailClientName with the quoted path of that file as its
		/// only argument. It does not wait for that program, and every failure is swallowed, so the
		/// caller is never told whether a mail was prepared.
		/// </summary>
		public static void SendEmail(string msgFrom, string msgTo, string msgCC, string mdgBcc, string msgSubject, string msgBody, string[] msgAttachments, bool attachByVal, bool ShowMailItem)
		{

            string currDir = string.Empty;
            System.Text.StringBuilder msgItemsXml = null;

            try
            {

                //first validate the input values

                string strEmaailAdds = string.Empty;
                // Only one trailing semicolon is removed: "A;B;" becomes "A;B", and separators
                // between addresses stay. A null msgTo or msgCC throws here and is swallowed, and
                // then nothing is written or launched.
                if (msgTo.EndsWith(";"))
                {
                    strEmaailAdds = msgTo.Substring(0, msgTo.LastIndexOf(';'));
                }
                else
                {
                    strEmaailAdds = msgTo;
                }

                string strCcList = string.Empty;
                if (msgCC.EndsWith(";"))
                {
                    strCcList = msgCC.Substring(0, msgCC.LastIndexOf(';'));
                }
                else
                {
                    strCcList = msgCC;
                }

                //create the email items xml that Outlook will ready and send an email
                msgItemsXml = new System.Text.StringBuilder();
                msgItemsXml.Append("<?xml version=\"1.0\" encoding=\"Windows-1252\"?>");
                // The bool is written through its ToString, so the attribute reads True or False.
                msgItemsXml.Append("<OutLook><EmailItems><EmailItem Show='" + ShowMailItem + "'>");
                // Values go in CDATA sections so characters such as < and & in addresses, subject
                // or body need no escaping.
                msgItemsXml.Append("<To><![CDATA[" + strEmaailAdds + "]]></To>");
                msgItemsXml.Append("<CC><![CDATA[" + strCcList + "]]></CC>");
                msgItemsXml.Append("<Bcc />");
                msgItemsXml.Append("<Subject><![CDATA[" + msgSubject + "]]></Subject>");
                msgItemsXml.Append("<Body><![CDATA[" + msgBody + "]]></Body>");
                msgItemsXml.Append("<Attachments>");
                // Each attachment path becomes its own Attachment element. A null array throws
                // here, leaving the XML unfinished, so the load below fails and nothing is
                // launched.
                foreach (string filePath in msgAttachments)
                {
                    msgItemsXml.Append("<Attachment><![CDATA[" + filePath + "]]></Attachment>");
                }
                msgItemsXml.Append("</Attachments>");
                msgItemsXml.Append("</EmailItem></EmailItems></OutLook>");

                // The working directory is captured only once the XML is fully built; if building
                // failed, currDir stays empty and the finally block restores nothing.
                currDir = Directory.GetCurrentDirectory();

            }
            catch (Exception)
            {

            }

            {
                try
                {                    
                    //Create the XML file in the temp folder, then call the email client to send the email.
                    XmlDocument emailXml = new XmlDocument();
                    // Loading the string into an XmlDocument checks that it is well-formed before
                    // saving; a malformed result throws and is swallowed. The file name is fixed,
                    // so each call writes over the previous Email.xml.
                    emailXml.LoadXml(msgItemsXml.ToString());
                    emailXml.Save(Path.GetTempPath() + "Email.xml");

                    System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(getEmailClientName(), "\"" + Path.GetTempPath() + "Email.xml\"");
                    System.Diagnostics.Process.Start(startInfo);
                    
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Puts back the working directory captured above, whatever the save or launch
                    // did to it in between.
                    if (!string.IsNullOrEmpty(currDir))
                        Directory.SetCurrentDirectory(currDir);
                    currDir = null;
                }

            }

		}


        /// <summary>
        /// Chooses an executable in the application's startup folder: UserEmailClient.exe when that
        /// file exists, otherwise BELMEVELEmailClient.exe, or BELMEVELEmailClient64.exe when the
        /// registry reports a 64-bit install. The default names are returned without checking that
        /// those files exist.
        /// </summary>
        public static string getEmailClientName()
        {

            Microsoft.Win32.RegistryKey reg = null;

            try
            {
                string strRetVal;
                string strApppath;
                strApppath = Application.StartupPath;
                strRetVal = System.IO.Path.Combine(strApppath, "UserEmailClient.exe");
                if (File.Exists(strRetVal) == false)
                {
                    strRetVal = System.IO.Path.Combine(strApppath, "BELMEVELEmailClient.exe");
                    //Outlook 14.0
                    reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office\14.0\Outlook");
                    // The key is read from HKEY_LOCAL_MACHINE under the 14.0 path above; when it
                    // is missing the 32-bit name stays. Any value whose name starts with bitness,
                    // in any letter case, and whose data equals x64 ignoring case switches to the
                    // 64-bit client.
                    if (reg != null)
                    {
                        string[] names = new string[reg.ValueCount];
                        names = reg.GetValueNames();
                        foreach (string name in names)
                        {
                            if (name.StartsWith("bitness", StringComparison.OrdinalIgnoreCase) && String.Compare(reg.GetValue(name).ToString(), "x64", true) == 0)
                            {
                                strRetVal = System.IO.Path.Combine(strApppath, "BELMEVELEmailClient64.exe");
                            }
                        }
                    }
                }

                return strRetVal;

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // The registry handle is closed whether the lookup returns or throws.
                if (reg != null)
                {
                    reg.Close();
                    reg = null;
                }
            }

        }

        #region "//---------------COMPRF Variables-----------------//"

        //This is a class to get ALL of the variables set in the CCI codebase-TN000005*COMPRF*

        public static class COMPRF
        {
            /// <summary>
            /// COMPRF holds configuration values by area as static strings that all start empty and
            /// keep whatever was last assigned for the life of the process. The fields
            /// GetUserDefined reads all sit in classes named UserDefinedPrompts, and they must be
            /// assigned before ApplyTranslation12 runs for prompts to replace report text.
            /// </summary>
            public static class AP
            {
                public static class General
                {
                    public static string APCurrentFinMonth = string.Empty;

                    public static string APCurrentFinYear = string.Empty;

                    public static string APCheckPrintRequirements = string.Empty;
                }

                /// <summary>
                /// Read for text object names starting apfield1 and apfield2.
                /// </summary>
                public static class UserDefinedPrompts
                {
                    public static String Field1 = "";

                    public static String Field2 = "";
                }
            }

            public static class AR
            {
                public static class General
                {
                    public static string InvoiceAgeingMethod = "";

                    public static string ForeignCurrencySalesRequired = "";

                    public static string ARCurrentFinYear = string.Empty;

                    public static string ARCurrentFinMonth = string.Empty;
                }

                /// <summary>
                /// Read for names starting arfield1 and arfield2.
                /// </summary>
                public static class UserDefinedPrompts
                {
                    public static String Field1 = "";

                    public static String Field2 = "";
                }
            }

            public static class ASS
            {
                public static class General
                {
                    public static String CurrentFinancialYear = "";

                    public static String CurrentFinancialMonth = "";
                }


                /// <summary>
                /// AltValuation1 to AltValuation10 answer names starting assaltvaluation1 to
                /// assaltvaluation10.
                /// </summary>
                public static class UserDefinedPrompts
                {
                    public static String AltValuation1 = "";

                    public static String AltValuation2 = "";

                    public static String AltValuation3 = "";

                    public static String AltValuation4 = "";

                    public static String AltValuation5 = "";

                    public static String AltValuation6 = "";

                    public static String AltValuation7 = "";

                    public static String AltValuation8 = "";

                    public static String AltValuation9 = "";

                    public static String AltValuation10 = "";
                }

                public static class Options
                {
                    public static String SubAssetsAllowed = "";
                }
            }

            public static class EFT
            {
                /// <summary>
                /// The supplier and cash book prompts answer names starting eftsupplierfield and
                /// eftcashbookfield.
                /// </summary>
                public static class UserDefinedPrompts
                {
                    public static class ApSupplierEFT
                    {

                        public static String Field1 = "";

                        public static String Field2 = "";
                    }

                    public static class CashBookEFT
                    {

                        public static String Field1 = "";

                        public static String Field2 = "";
                    }
                }
            }

            public static class INV
            {
                public static class General
                {
                    public static String FIFOValuation = "";

                    public static String CostingPerWarehouse = "";

                    public static String ApplyWhBOMCosts = "";

                    public static string CostingMethod = String.Empty;

                    public static string INVCurrentFinYear = string.Empty;

                    public static string INVCurrentFinMonth = string.Empty;

                    public static string YearEndDate1 = string.Empty;

                    public static string YearEndDate2 = string.Empty;

                    public static string YearEndDate3 = string.Empty;

                    public static string YearEndDate4 = string.Empty;

                    public static string YearEndDate5 = string.Empty;

                    public static string DefaultForecastCalendar = string.Empty;

                    public static string UserDefinedField1 = string.Empty;

                    public static string UserDefinedField2 = string.Empty;

                    public static string InventoryIntegratedFlag = string.Empty;

                    public static string MovementGlCodesPrompt = string.Empty;

                    public static string MovCreditGlCodesPrompt = string.Empty;

                    public static string MultipleBins = string.Empty;
                }

                /// <summary>
                /// Stock code, warehouse and alternate key prompts answer names starting
                /// invstockcodefield, invwarehousefield and invalternatekeyfield.
                /// </summary>
                public static class UserDefinedPrompts
                {
                    public static class StockCodes
                    {
                        public static String Field1 = "";

                        public static String Field2 = "";

                        public static String Field3 = "";

                        public static String Field4 = "";

                        public static String Field5 = "";
                    }

                    public static class Warehouses
                    {
                        public static String Field1 = "";

                        public static String Field2 = "";

                        public static String Field3 = "";
                    }

                    public static class AlternateKeys
                    {
                        public static String Field1 = "";

                        public static String Field2 = "";
                    }
                }

            }

            public static class BOM
            {

                public static class General
                {
                    public static string ActivityBasedCostingRequired = string.Empty;
                }

                public static class ECC
                {
                    /// <summary>
                    /// The four revision and release prompts answer the ecc names, and the two
                    /// short ones are also joined for names starting shortrevrelprompt.
                    /// </summary>
                    public static class UserDefinedPrompts
                    {
                        public static String RevisionPrompt = "";

                        public static String ReleasePrompt = "";

                        public static String ShortRevisionPrompt = "";

                        public static String ShortReleasePrompt = "";

                        public static String StockControlLevel = "";

                        public static String ECCInstalled = "";

                        public static String abCostingField1 = String.Empty;

                        public static String abCostingField2 = String.Empty;

                        public static String abCostingField3 = String.Empty;
                    }
                }

                public static class ABCosting
                {
                    /// <summary>
                    /// Read for names starting abcostingfield1 to abcostingfield3.
                    /// </summary>
                    public static class UserDefinedPrompts
                    {
                        public static String abCostingField1 = String.Empty;

                        public static String abCostingField2 = String.Empty;

                        public static String abCostingField3 = String.Empty;
                    }

                }


            }

            public static class GEN
            {
                public static class General
                {
                    public static string CurrentLedgerYear = "";

                    public static string CurrentLedgerMonth = "";
                }

                public static class BudgetDescriptions
                {
                    public static string Budget1 = String.Empty;

                    public static string Budget2 = String.Empty;

                    public static string Budget3 = String.Empty;

                    public static string Budget4 = String.Empty;

                    public static string Budget5 = String.Empty;

                    public static string Budget6 = String.Empty;

                    public static string Budget7 = String.Empty;

                    public static string Budget8 = String.Empty;
                }


            }

            public static class CB
            {
                public static class General
                {
                    public static string CbCurrentFinMonth = "";

                    public static string CbCurrentFinYear = "";

                    public static string DefaultBank = String.Empty;
                }

            }

            public static class CMS
            {
                /// <summary>
                /// Field1 to Field5 answer names starting cmsuserfield; ActField1 to ActField3
                /// answer names starting actfield.
                /// </summary>
                public static class UserDefinedPrompts
                {
                    public static String Field1 = String.Empty;

                    public static String Field2 = String.Empty;

                    public static String Field3 = String.Empty;

                    public static String Field4 = String.Empty;

                    public static String Field5 = String.Empty;

                    public static String ActField1 = String.Empty;

                    public static String ActField2 = String.Empty;

                    public static String ActField3 = String.Empty;
                }
            }

            public static class RQP
            {
                public static class General
                {
                    public static string DefaultPeriodSize = String.Empty;

                    public static string NoDaysInPeriod = String.Empty;

                    public static string FirstDayOfWeek = String.Empty;

                    public static string ConsolidateSelectedWH = String.Empty;
                }

            }

            public static class RMA
            {
                public static class UserDefined
                {
                    public static string UserDefHeaderDetail = String.Empty;

                    public static string UserDefDetail1 = String.Empty;

                    public static string UserDefDetail2 = String.Empty;
                }
            }

            public static class WIP
            {
                public static class General
                {
                    public static String WIPCurrentFinYear = String.Empty;

                    public static String WIPCurrentFinMonth = String.Empty;

                    public static String UseManufacturingUM = String.Empty;
                }

            }

            public static class SO
            {
                public static class General
                {
                    public static string OrderTypeDescription = String.Empty;

                    public static string AlternateKeyDescription = String.Empty;
                }

                public static class Details
                {
                    public static string ShippingInstructions = String.Empty;

                    public static string SpecialInstructions = String.Empty;

                    public static string UserDefined = String.Empty;
                }
            }

            /// <summary>
            /// Like the other groups, these start empty and hold whatever value was last assigned
            /// to them.
            /// </summary>
            public static class POSetup
            {
                public static class General
                {
                    public static string CurrentFinancialYear = String.Empty;

                    public static string CurrentFinancialMonth = String.Empty;
                }
            }




        }

        #endregion
    }
}
