/*
 * Collects three kinds of shared helpers: process-wide static state with SQL column lists, a
 * routine that zips a project's source files into an archive named by time and version, and
 * extension methods for dates and strings. GlobalClass keeps its login name, programmer flag and
 * one string slot in static fields, so every caller in the process shares one copy and the last
 * write wins. Its field-list properties return comma-separated column names to be spliced into
 * SELECT text. DateTimeExtension and StringExtensions are independent of GlobalClass and of each
 * other; they work only on the values passed in.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlClient;
using C1.Win.C1FlexGrid;
using System.Drawing.Imaging;

using System.Runtime.InteropServices;

namespace Misc
{
    namespace Misc
    {
        /// <summary>
        /// Static holder, so none of its state is per-form or per-user: anything set here is seen
        /// by every later reader in the process until it is set again.
        /// </summary>
        static class GlobalClass
        {
            /// <summary>
            /// Backing store for IsProgrammer; it starts false, so code that reads it before any
            /// assignment treats the session as not a programmer.
            /// </summary>
            private static bool _bIsProgrammer = false;
            /// <summary>
            /// Backing store for LoginName; it starts as an empty string rather than null, so
            /// callers can read Length or concatenate it before a login has been recorded.
            /// </summary>
            private static string _sLoginName = string.Empty;



            #region Officer_Levels_Properties
            /// <summary>
            /// Plain read/write pass-through with no validation; whatever sets it last decides the
            /// value for all readers.
            /// </summary>
            public static bool IsProgrammer
            {
                get { return _bIsProgrammer; }
                set { _bIsProgrammer = value; }
            }


            /// <summary>
            /// Plain pass-through to _sLoginName; null can be assigned here, which would replace
            /// the empty-string default.
            /// </summary>
            public static string LoginName
            {
                get { return _sLoginName; }
                set { _sLoginName = value; }
            }

            #endregion



            #region Fields
            /// <summary>
            /// Backing store for the property named _ further down; it is null until that property
            /// is first set.
            /// </summary>
            private static string _sValue;

            /// <summary>
            /// Unlike the other lists, these names carry no table prefix, so the query they go into
            /// must select from a single table or the names must be unambiguous. The leading and
            /// trailing spaces let the list sit directly between SELECT and FROM text without extra
            /// padding.
            /// </summary>
            public static string CompanyInfoFields
            {
                get { return " fldlngZoneID, fldmemGlobalOptions, fldtxtGlobalOptionsName, fldmemColourOptions, fldtxtColourOptionsName, " +
                        " fldmemInvoiceOptions, fldtxtInvoiceOptionsName, fldmemUserOptions, fldtxtUserOptionsName, fldtxtEBSVersion, fldtxtCompanyName,  " +
                        " fldtxtStreetNumber, fldtxtStreetName, fldlngSuburb, fldtxtPhone, fldtxtFax, fldtxtMobilePhone, " +
                        "fldtxtEmailAddress, fldtxtABN, fldtxtACN, fldtxtURL,  " +
                        " fldintBranchID, fldtxtBranchName, fldtxtTradingName, fldtxtRegistrationNo, fldtxtLicenseNo, fldmemTradingTerms, fldmemFinePrint,  " +
                        " fldmemOfficeUseOnly, fldmemIntroText, fldmemFinalText, fldtxtSentinel, fldmemSentinelDB, fldlngBSEmployee1, fldlngBSEmployee2, " +
                        " fldmemPrintSchedule, flddateRecordCreatedDate, flddateRecordChanged, flddateRecordExported, flddateRecordImported, fldtxtRecordSource,  " +
                        " flddateRecordArchivedDate, flddateRecordDeletedDate, fldlngCreatedBy, fldlngModifiedBy, fldlngArchivedBy, fldlngDeletedBy, fldintArchived,  " +
                        " fldlngImportID, fldtxtExportedBy, fldtxtImportedBy, fldintDeleted, fldtxtContactName, fldtxtPostalAddress ";
                    }
            }

            /// <summary>
            /// Every name is prefixed with tblJOB, so it can be combined with joins to other tables
            /// without ambiguity. The parts are all literals joined with +, which C# folds into one
            /// constant at compile time, so each read returns the same string.
            /// </summary>
            public static string JobFields
            {
                get
                {
                    return " tblJOB.fldlngMasterJobID, tblJOB.fldlngCustuID, tblJOB.fldlngEmpuID, tblJOB.fldlngContractID, " +
                            " tblJOB.fldlngComponentID, tblJOB.fldlngSystemID, tblJOB.fldlngBaitingSystemID, tblJOB.fldintBaitingType, tblJOB.fldcurrDiscountFixed, " +
                            " tblJOB.flddecDiscountPercent, tblJOB.fldlngDiscountApplied, tblJOB.flddecCreditCardCharge, tblJOB.fldcurrJobValue, tblJOB.fldcurrQuoteValue, " +
                            " tblJOB.fldlngQuotedBy, tblJOB.fldlngSoldBy, tblJOB.fldtxtOrderNumber, tblJOB.fldtxtJobNumber, tblJOB.fldtxtReferenceNumber, " +
                            " tblJOB.fldtxtInvoiceNumber, tblJOB.fldtxtJobStatus, tblJOB.fldtxtPaymentType, tblJOB.fldtxtPendingPhone, tblJOB.fldlngPendingSuburb, " +
                            " tblJOB.fldcurrGSTAmount, tblJOB.fldmemAdminComments1, tblJOB.fldmemAdminComments2, tblJOB.fldmemAdminComments3, " +
                            " tblJOB.fldmemComments, tblJOB.fldmemInvoiceComments, tblJOB.flddateQuoteDate, tblJOB.flddateReceiptDate, tblJOB.flddateCreditDate, tblJOB.flddateJobDate, tblJOB.fldtimStartTime, tblJOB.fldtimFinishTime, tblJOB.fldtimExpDuration, tblJOB.fldintImmovable, tblJOB.fldintComplaint, " +
                            " tblJOB.fldintQuoteOnly, tblJOB.fldlngCreatedFromQuoteID, tblJOB.fldlngQuoteCopiedToID, tblJOB.flddateInvoicedDate, tblJOB.fldintInvoiced, tblJOB.fldintToBeInvoiced, tblJOB.fldlngInvoiceTo, tblJOB.fldlngInvoiceToName, tblJOB.fldtxtInvoiceOverrideInvoiceTo, tblJOB.fldintPaid, " +
                            " tblJOB.fldintPrePaid, tblJOB.fldcurrAmountOwing, tblJOB.flddateCompletedDate, tblJOB.fldintAlwaysPrintNote, tblJOB.fldintCompleted, " +
                            " tblJOB.fldlngCompletedBy, tblJOB.fldintNoMoreActions, tblJOB.fldintIsMasterJob, tblJOB.fldlngJobCatuID, tblJOB.fldlngAreaCode, tblJOB.fldlngMarketCode, tblJOB.fldintServiceCall, tblJOB.fldintStructuralOnly, tblJOB.fldintPestOnly, tblJOB.fldintInternalAccessRequired, " +
                            " tblJOB.fldintClientAttend, tblJOB.fldintClientArrangeAccess, tblJOB.fldintNotMasterCust, tblJOB.fldlngReferredBy, tblJOB.fldlngReferredByName, tblJOB.flddateJobEndDate, tblJOB.fldintAutoBooked, tblJOB.fldintGivenToTech, tblJOB.fldintNoMoveJob, tblJOB.fldintPaperworkReturned, " +
                            " tblJOB.fldlngBookingStatusCode, tblJOB.fldintSystemStatus, tblJOB.fldintSiteStatus, tblJOB.fldlngContactID, tblJOB.flddateSentToTStarDate, tblJOB.fldtxtBookingRefNum, tblJOB.fldintUnderPriced, tblJOB.fldcurrNextYearsPrice, tblJOB.fldintKMTravelled, tblJOB.fldintUpdateSystems, tblJOB.flddateNextVisitDate, tblJOB.fldintNextVisitBooked, tblJOB.fldlngNextVisitJobID, tblJOB.fldmemWorkCarriedOut, tblJOB.fldmemDetail, tblJOB.fldmemAreaTreated, tblJOB.fldlngFlags, tblJOB.fldlngTmp, tblJOB.flddateRecordCreatedDate, tblJOB.flddateRecordChanged, " +
                            " tblJOB.flddateRecordExported, tblJOB.flddateRecordImported, tblJOB.fldtxtRecordSource, tblJOB.flddateRecordArchivedDate, " +
                            " tblJOB.flddateRecordDeletedDate, tblJOB.fldlngCreatedBy, tblJOB.fldlngModifiedBy, tblJOB.fldlngArchivedBy, tblJOB.fldlngDeletedBy, " +
                            " tblJOB.fldintArchived, tblJOB.fldlngImportID, tblJOB.fldtxtExportedBy, tblJOB.fldtxtImportedBy, tblJOB.fldintDeleted, tblJOB.fldlngMYOBSalesTableID, " +
                            " tblJOB.flddateMYOBSentToDate, tblJOB.fldtxtMYOBSentToError, tblJOB.fldintActiveTermites, tblJOB.fldintBarrierInstalled, " +
                            " tblJOB.fldintBridgedBreached, tblJOB.fldlngMYOBDoNotSendTo, tblJOB.fldtxtInvoiceCategory, tblJOB.fldlngSiteContactID, " +
                            " tblJOB.fldtxtInvoiceComplexTitle, tblJOB.fldtxtInvoiceComplexDescription";
                }
            }

            /// <summary>
            /// Columns are prefixed with tblCustomer. The creation-date column here is
            /// flddateRecordCreated, not flddateRecordCreatedDate as in most other lists, so shared
            /// code that names that column must allow for both spellings.
            /// </summary>
            public static string CustomerFields
            {
                get
                {
                    return "tblCustomer.fldlngCustCatuID, tblCustomer.fldlngBuilderuID, tblCustomer.fldlngPreferredTech, tblCustomer.fldlngBannedTech, tblCustomer.fldlngRealEstateID, tblCustomer.fldlngTenantID, " +
                    "tblCustomer.fldlngPropertyManager, tblCustomer.fldlngSiteContactID, tblCustomer.fldlngInvoiceToID, tblCustomer.fldlngEPAAddressID, " +
                    "tblCustomer.fldlngMYOBSalesTableID, tblCustomer.fldlngPropertyTags, tblCustomer.fldtxtPropertyNumber, tblCustomer.fldtxtAliasName, tblCustomer.fldtxtSubPropertyNumber, " +
                    "tblCustomer.fldtxtPropertyDescription, tblCustomer.fldtxtAltPropertyDescription, tblCustomer.fldmemInspectionRecommendations, tblCustomer.fldtxtPropertyName, tblCustomer.fldtxtCustomerName, " +
                    "tblCustomer.fldtxtOtherName, tblCustomer.fldtxtLotNumber, tblCustomer.fldtxtUnitNumber, tblCustomer.fldtxtStreetNumber, tblCustomer.fldtxtStreetName, " +
                    "tblCustomer.fldlngSuburb, tblCustomer.fldtxtSpouseWork, tblCustomer.fldtxtSpouseMobile, tblCustomer.fldtxtWorkPhone, tblCustomer.fldtxtHomePhone, tblCustomer.fldtxtMobilePhone, tblCustomer.fldtxtPrimaryPhone, tblCustomer.fldtxtFax, tblCustomer.fldtxtEmailAddress, tblCustomer.fldtxtAltCustID, " +
                    "tblCustomer.fldtxtStatus, tblCustomer.flddateStatusDate, tblCustomer.fldtxtTitle, tblCustomer.fldtxtSMS, tblCustomer.fldlngPropRating, tblCustomer.flddecPropertySize, " +
                    "tblCustomer.fldintNonResident, tblCustomer.fldintInvoiceFirstName, tblCustomer.fldlngMailAddruID, tblCustomer.fldlngMasterCustID, " +
                    "tblCustomer.fldintStatementRequired, tblCustomer.fldintStatementPeriod, tblCustomer.fldlngBaitingSystemID, tblCustomer.fldintNoMoreActions, " +
                    "tblCustomer.fldcurrCreditAmount, tblCustomer.fldcurrLastStatementClosingBalance, tblCustomer.flddateLastStatementDate, tblCustomer.fldcurrAmountOwing, tblCustomer.flddateMostRecentTransactionDate, tblCustomer.fldlngMiscContactID1, tblCustomer.fldlngMiscContactID2, tblCustomer.fldlngMiscContactID3, tblCustomer.fldlngMiscContactID4, tblCustomer.fldlngMiscContactID5, tblCustomer.fldlngMiscContactID6, tblCustomer.fldtxtMiscContactDesc1, tblCustomer.fldtxtMiscContactDesc2, tblCustomer.fldtxtMiscContactDesc3, tblCustomer.fldtxtMiscContactDesc4, tblCustomer.fldtxtMiscContactDesc5, tblCustomer.fldtxtMiscContactDesc6, tblCustomer.fldtxtTempContactName, tblCustomer.fldlngAreaCode, tblCustomer.fldlngMarketCode, tblCustomer.fldtxtLoyaltyCard, tblCustomer.fldlngStationMonLevelID, tblCustomer.fldintDeclinesEmail, tblCustomer.fldintDeclinesPhone, " +
                    "tblCustomer.fldtxtMapNumber, tblCustomer.fldtxtMapRefAlpha, tblCustomer.fldintMapRefNumber, tblCustomer.fldtxtGPS, " +
                    "tblCustomer.flddateRecordCreated, tblCustomer.flddateRecordChanged, tblCustomer.flddateRecordExported, tblCustomer.flddateRecordImported, tblCustomer.fldtxtRecordSource, " +
                    "tblCustomer.flddateRecordArchivedDate, tblCustomer.flddateRecordDeletedDate, tblCustomer.fldlngCreatedBy, tblCustomer.fldlngModifiedBy, " +
                    "tblCustomer.fldlngArchivedBy, tblCustomer.fldlngDeletedBy, tblCustomer.fldintArchived, tblCustomer.fldlngImportID, tblCustomer.fldtxtExportedBy, " +
                    "tblCustomer.fldtxtImportedBy, tblCustomer.fldintDeleted, tblCustomer.fldlngOwnerID ";
                }
            }

            /// <summary>
            /// Column list for tblPropertyComments. Like CustomerFields, it uses
            /// flddateRecordCreated for the creation date.
            /// </summary>
            public static string PropertyComments
            {
                get
                {
                    return "tblPropertyComments.fldlngPropertyID, tblPropertyComments.fldmemComment, tblPropertyComments.fldintOfficeUseOnly, " +
                                " tblPropertyComments.fldintPrintable, tblPropertyComments.flddateRecordCreated, tblPropertyComments.flddateRecordChanged, " +
                                " tblPropertyComments.flddateRecordExported, tblPropertyComments.flddateRecordImported, tblPropertyComments.fldtxtRecordSource, " +
                                " tblPropertyComments.flddateRecordArchivedDate, tblPropertyComments.flddateRecordDeletedDate, tblPropertyComments.fldlngCreatedBy, " +
                                " tblPropertyComments.fldlngModifiedBy, tblPropertyComments.fldlngArchivedBy, tblPropertyComments.fldlngDeletedBy, " +
                                " tblPropertyComments.fldintArchived, tblPropertyComments.fldlngImportID, tblPropertyComments.fldtxtExportedBy, " +
                                " tblPropertyComments.fldtxtImportedBy, tblPropertyComments.fldintDeleted ";
                }
            }

            /// <summary>
            /// Column list for tblMailAddr, including the contact-role flags, the statement and
            /// credit columns, the debt-collector columns and the common record-audit columns.
            /// </summary>
            public static string MailAddrFields
            {
                get
                {
                    return "tblMailAddr.fldlngCompanyID, tblMailAddr.fldintContactPerson, tblMailAddr.fldintCompany, tblMailAddr.fldintIndividual, tblMailAddr.fldintReferral, tblMailAddr.fldtxtReferralContact, " +
                " tblMailAddr.fldtxtUserContactType, tblMailAddr.fldtxtUserContactCode, tblMailAddr.fldtxtBranch, tblMailAddr.fldtxtCompanyName, tblMailAddr.fldtxtTradingName, tblMailAddr.fldtxtLicenceNumber, tblMailAddr.fldtxtABN, tblMailAddr.fldtxtACN, " +
                " tblMailAddr.fldtxtLotNumber, tblMailAddr.fldtxtPOBox, tblMailAddr.fldtxtUnitNumber, tblMailAddr.fldtxtStreetNumber, " +
                "tblMailAddr.fldtxtStreetName, tblMailAddr.fldlngSuburb, tblMailAddr.fldtxtAddressLine2, tblMailAddr.fldtxtCustomerName, " +
                " tblMailAddr.fldtxtPropertyName, tblMailAddr.fldtxtNameDescription, tblMailAddr.fldtxtSpouseWork, tblMailAddr.fldtxtSpouseMobile, tblMailAddr.fldtxtPhone, tblMailAddr.fldtxtHomePhone, tblMailAddr.fldtxtWorkPhone, tblMailAddr.fldtxtOtherName, " +
                                " tblMailAddr.fldtxtTitle, tblMailAddr.fldtxtMobilePhone, tblMailAddr.fldtxtFax, tblMailAddr.fldtxtFax2, tblMailAddr.fldtxtEmail, " +
                                "tblMailAddr.fldtxtEmail2, tblMailAddr.fldtxtURL, tblMailAddr.fldtxtURL2, tblMailAddr.fldtxtSMS, " +
                "tblMailAddr.fldtxtInvoiceName, tblMailAddr.fldintInvoiceFirstName, " +
                               " tblMailAddr.fldintMasterCustomer, tblMailAddr.fldintBuilder, tblMailAddr.fldintConveyance, tblMailAddr.fldintRealEstate, tblMailAddr.fldintTenant, tblMailAddr.fldintMiscContact, tblMailAddr.fldintPropertyOwner, tblMailAddr.fldintStatementRequired, " +
                               " tblMailAddr.fldintStatementPeriod, tblMailAddr.fldcurrAmountOwing, tblMailAddr.flddateMostRecentTransactionDate, tblMailAddr.fldintNoMoreActions, tblMailAddr.fldcurrCreditAmount, " +
                               " tblMailAddr.fldcurrLastStatementClosingBalance, tblMailAddr.flddateLastStatementDate, tblMailAddr.fldmemComments, tblMailAddr.fldintBlueLaw, tblMailAddr.fldcurrCreditLimit, tblMailAddr.fldintDeclinesEmail, " +
                " tblMailAddr.fldintDeclinesPhone, tblMailAddr.fldintFranchisee, tblMailAddr.fldintFranchisor, tblMailAddr.fldtxtFranchiseeName, tblMailAddr.fldtxtFranchisorName, tblMailAddr.fldintCreditHold, tblMailAddr.fldlngEPAFlags, tblMailAddr.fldlngFlags, " +
                               " tblMailAddr.flddateRecordCreatedDate, tblMailAddr.flddateRecordChanged, tblMailAddr.flddateRecordExported, tblMailAddr.flddateRecordImported, tblMailAddr.fldtxtRecordSource, tblMailAddr.flddateRecordArchivedDate, " +
                " tblMailAddr.flddateRecordDeletedDate, tblMailAddr.fldlngCreatedBy, tblMailAddr.fldlngModifiedBy, tblMailAddr.fldlngArchivedBy, tblMailAddr.fldlngDeletedBy, tblMailAddr.fldintArchived, tblMailAddr.fldlngImportID, tblMailAddr.fldtxtExportedBy, " +
                               " tblMailAddr.fldtxtImportedBy, tblMailAddr.fldintDeleted, tblMailAddr.fldlngMYOBCustomerTableID, tblMailAddr.fldlngMakeOrderNumberMandatory,  " +
                " tblMailAddr.fldlngMakeReferenceNumberMandatory, tblMailAddr.fldlngMYOBSendTo, tblMailAddr.flddateMYOBSentToDate, tblMailAddr.fldtxtMYOBSentToError, tblMailAddr.flddateSentToDebtCollectorDate, " +
                 " tblMailAddr.fldlngSentToDebtCollectorUserID, tblMailAddr.fldtxtSentToDebtCollectorReason, tblMailAddr.fldtxtSentToDebtCollectorName ";
                }
            }

            /// <summary>
            /// Column list for tblJobService; it carries the job and treatment keys, pricing, the
            /// warranty dates and the common audit columns.
            /// </summary>
            public static string JobServiceFields
            {
                get
                {
                    return " tblJobService.fldlngJobuID, tblJobService.fldlngTreatmentuID, tblJobService.fldtxtServiceComment, tblJobService.fldcurrPrice, tblJobService.fldcurrDiscountApplied, tblJobService.fldtxtUnit, " +
                    " tblJobService.fldtxtCategory, tblJobService.flddateWarrantyStart, tblJobService.flddateWarrantyEnd, tblJobService.flddateWarrantyCallBack, tblJobService.fldintExtinguished, tblJobService.fldintExpired, tblJobService.fldintRepeatable, " +
                    " tblJobService.fldcurrServiceValue, tblJobService.flddateRecordCreatedDate, tblJobService.flddateRecordChanged, tblJobService.flddateRecordExported, tblJobService.flddateRecordImported, tblJobService.fldtxtRecordSource, " +
                    " tblJobService.flddateRecordArchivedDate, tblJobService.flddateRecordDeletedDate, tblJobService.fldlngCreatedBy, tblJobService.fldlngModifiedBy, tblJobService.fldlngArchivedBy, tblJobService.fldlngDeletedBy, tblJobService.fldintArchived, " +
                    " tblJobService.fldlngImportID, tblJobService.fldtxtExportedBy, tblJobService.fldtxtImportedBy, tblJobService.fldintDeleted";
                }
            }

            /// <summary>
            /// A single literal listing tblSuburbs columns. The audit columns appear in a different
            /// order from the other lists, so code must not rely on column position across these
            /// lists.
            /// </summary>
            public static string SuburbFields
            {
                get
                {
                    return " tblSuburbs.fldtxtGridRef, tblSuburbs.fldtxtSuburb, tblSuburbs.fldintPostCode, tblSuburbs.fldtxtState, tblSuburbs.fldtxtCountry, tblSuburbs.fldtxtMapNumber, tblSuburbs.fldtxtMapRefAlpha, tblSuburbs.fldintMapRefNumber, tblSuburbs.fldtxtGPS, tblSuburbs.fldtxtFileName, tblSuburbs.flddateRecordCreatedDate, tblSuburbs.flddateRecordChanged, tblSuburbs.flddateRecordExported, tblSuburbs.flddateRecordImported, tblSuburbs.fldtxtRecordSource, tblSuburbs.flddateRecordArchivedDate, tblSuburbs.flddateRecordDeletedDate, tblSuburbs.fldintArchived, tblSuburbs.fldlngImportID, tblSuburbs.fldintDeleted, tblSuburbs.fldlngCreatedBy, tblSuburbs.fldlngModifiedBy, tblSuburbs.fldlngArchivedBy, tblSuburbs.fldlngDeletedBy, tblSuburbs.fldlngGroupSuburbID, tblSuburbs.fldtxtExportedBy, tblSuburbs.fldtxtImportedBy";
                }
            }

            /// <summary>
            /// Column list for tblTreatment, prefixed with the table name like the other joined
            /// lists.
            /// </summary>
            public static string TreatmentFields
            {
                get
                {
                    return " tblTreatment.fldlngPrimaryCode, tblTreatment.fldlngSpeciesID, tblTreatment.fldtxtDescription, tblTreatment.fldtxtTreatmentCode, tblTreatment.fldlngEPAActive, " +
    " tblTreatment.fldlngEPAActiveProposedChemicalID, tblTreatment.fldtxtEPAReEntryConditions, tblTreatment.fldtxtEPAHyperlinkToMSDS, tblTreatment.fldintDoNotInvoice, tblTreatment.fldcurrRRP, tblTreatment.fldcurrDiscount, " +
    " tblTreatment.fldmemComments, tblTreatment.fldtxtUnit, tblTreatment.fldtxtCategory, tblTreatment.fldintReservedCode, tblTreatment.fldtxtReservedAlias, tblTreatment.fldintRepeatable, tblTreatment.fldintWarrantyLength, tblTreatment.fldintInactive, " +
    " tblTreatment.fldlngFlags, tblTreatment.fldintJobSheetID, tblTreatment.fldtxtMYOBAccountNum, tblTreatment.fldtxtServiceGroup, tblTreatment.fldtxtHyperlink, tblTreatment.fldlngPrintPropertyDrawings, tblTreatment.flddateRecordCreatedDate, " +
    " tblTreatment.flddateRecordChanged, tblTreatment.flddateRecordExported, tblTreatment.flddateRecordImported, tblTreatment.fldtxtRecordSource, tblTreatment.flddateRecordArchivedDate, tblTreatment.flddateRecordDeletedDate, " +
    " tblTreatment.fldlngCreatedBy, tblTreatment.fldlngModifiedBy, tblTreatment.fldlngArchivedBy, tblTreatment.fldlngDeletedBy, tblTreatment.fldintArchived, tblTreatment.fldlngImportID, tblTreatment.fldtxtExportedBy, tblTreatment.fldtxtImportedBy, tblTreatment.fldintDeleted, " +
    " tblTreatment.fldlngMYOBTreatmentTableID, tblTreatment.fldlngNextServiceCodeID, tblTreatment.fldlngBonusesApplyToThisService, tblTreatment.fldtxtExportNewJobCode1, tblTreatment.fldtxtExportNewJobCode2, " +
    " tblTreatment.fldtxtExportNewJobCode3";
                }
            }

            /// <summary>
            /// The list includes fldtxtPassword, so any query built from it reads that column too.
            /// </summary>
            public static string EmployeeFields
            {
                // Each read returns the same constant string; nothing in it depends on the login
                // state held above.
                get
                {
                    return " tblEmployee.fldlngUserLevelID, tblEmployee.fldlngAreaCode1, tblEmployee.fldlngAreaCode2, tblEmployee.fldtxtEmpType, tblEmployee.fldtxtCode, tblEmployee.fldintEmployed, " +
            " tblEmployee.fldintHideSchedGrid, tblEmployee.fldintNoPriceInfo, tblEmployee.fldtxtLastName, tblEmployee.fldtxtFirstName, tblEmployee.fldtxtLicenseNum, tblEmployee.fldtxtAddress, tblEmployee.fldtxtHomePhone, tblEmployee.fldtxtMobilePhone, " +
            " tblEmployee.fldtxtFax, tblEmployee.fldtxtEmail, tblEmployee.fldtxtSMS, tblEmployee.fldtxtUserName, tblEmployee.fldtxtPassword, tblEmployee.fldmemComments, tblEmployee.fldtxtCompetencyNotes, tblEmployee.fldtxtTStarUnitNum, tblEmployee.fldintTStarUserLevel, " +
            " tblEmployee.fldintTStarUserID, tblEmployee.flddateLastTStarSent, tblEmployee.flddateLastTStarReceived, tblEmployee.flddateRecordCreatedDate, tblEmployee.flddateRecordChanged, tblEmployee.flddateRecordExported, " +
            " tblEmployee.flddateRecordImported, tblEmployee.fldtxtRecordSource, tblEmployee.flddateRecordArchivedDate, tblEmployee.flddateRecordDeletedDate, tblEmployee.fldlngCreatedBy, tblEmployee.fldlngModifiedBy, " +
            " tblEmployee.fldlngArchivedBy, tblEmployee.fldlngDeletedBy, tblEmployee.fldintArchived, tblEmployee.fldlngImportID, tblEmployee.fldtxtExportedBy, tblEmployee.fldtxtImportedBy, tblEmployee.fldintDeleted, tblEmployee.fldtxtHyperlink ";
                }
            }
            
            /// <summary>
            /// Column list for tblMarketCode: the description plus the common audit columns.
            /// </summary>
            public static string MarketCodeFields
            {
                get
                {
                    return " tblMarketCode.fldtxtDescription, tblMarketCode.flddateRecordCreatedDate, tblMarketCode.flddateRecordChanged, " +
             " tblMarketCode.flddateRecordExported, tblMarketCode.flddateRecordImported, tblMarketCode.fldtxtRecordSource, " +
             " tblMarketCode.flddateRecordArchivedDate, tblMarketCode.flddateRecordDeletedDate, tblMarketCode.fldlngCreatedBy, " +
             " tblMarketCode.fldlngModifiedBy, tblMarketCode.fldlngArchivedBy, tblMarketCode.fldlngDeletedBy, " +
             " tblMarketCode.fldintArchived, tblMarketCode.fldlngImportID, tblMarketCode.fldtxtExportedBy, " +
             " tblMarketCode.fldtxtImportedBy, tblMarketCode.fldintDeleted ";
                }
            }

            /// <summary>
            /// Column list for tblJobCat: the description, the statistics flag and the audit
            /// columns.
            /// </summary>
            public static string JobCategoryFields
            {
                get
                {
                    return " tblJobCat.fldtxtDescription, tblJobCat.fldintStatistics, tblJobCat.flddateRecordCreatedDate, " +
 " tblJobCat.flddateRecordChanged, tblJobCat.flddateRecordExported, tblJobCat.flddateRecordImported, " +
 " tblJobCat.fldtxtRecordSource, tblJobCat.flddateRecordArchivedDate, tblJobCat.flddateRecordDeletedDate, " +
 " tblJobCat.fldlngCreatedBy, tblJobCat.fldlngModifiedBy, tblJobCat.fldlngArchivedBy, " +
 " tblJobCat.fldlngDeletedBy, tblJobCat.fldintArchived, tblJobCat.fldlngImportID, " +
 " tblJobCat.fldtxtExportedBy, tblJobCat.fldtxtImportedBy, tblJobCat.fldintDeleted ";
                }
            }

            /// <summary>
            /// Column list for tblAreaCode: company key, description, narrative and the audit
            /// columns.
            /// </summary>
            public static string AreaCodeFields
            {
                get
                {
                    return " tblAreaCode.fldlngCompanyID, tblAreaCode.fldtxtDescription, tblAreaCode.fldtxtNarrative, " +
             " tblAreaCode.flddateRecordCreatedDate, " +
             " tblAreaCode.flddateRecordChanged, tblAreaCode.flddateRecordExported, tblAreaCode.flddateRecordImported, " +
             " tblAreaCode.fldtxtRecordSource, tblAreaCode.flddateRecordArchivedDate, tblAreaCode.flddateRecordDeletedDate, " +
             " tblAreaCode.fldlngCreatedBy, tblAreaCode.fldlngModifiedBy, tblAreaCode.fldlngArchivedBy, " +
             " tblAreaCode.fldlngDeletedBy, tblAreaCode.fldintArchived, tblAreaCode.fldlngImportID, " +
             " tblAreaCode.fldtxtExportedBy, tblAreaCode.fldtxtImportedBy, tblAreaCode.fldintDeleted ";
                }
            }
            #endregion



            /// <summary>
            /// Builds one zip archive in sDestPath from selected files in sSourcePath. Each pattern
            /// is searched only in the top level of sSourcePath, not in subfolders, except that
            /// Properties files are placed under their own folder name in the archive. A missing
            /// source folder makes Directory.GetFiles throw, which ends the routine partway
            /// through.
            /// </summary>
            public static void RoutineMaintenance(string sSourcePath, string sDestPath)
            {
                // One archive object receives every entry below; each pattern group adds to it in
                // turn.
                C1.C1Zip.C1ZipFile oC1Zip = new C1.C1Zip.C1ZipFile();

                // System.Version parses the product version string and throws if it is not two to
                // four numeric parts. With only two or three parts, the missing Build or Revision
                // is -1, which the format below writes as -0001.
                System.Version oVersion = new System.Version(Application.ProductVersion);

                string sFilename = sDestPath + string.Format("{0:yyyyMMddHHmm}_", DateTime.Now) + string.Format("{0:00}_", oVersion.Major) + string.Format("{0:00}_", oVersion.Minor) + string.Format("{0:0000}_", oVersion.Build) + string.Format("{0:0000}_", oVersion.Revision) + "Source.zip";
                // The archive is created before any entries are added, because the Entries.Add
                // calls below write into this file.
                oC1Zip.Create(sFilename);

                string[] sFiles;
                string sFile;

                // Each GetFiles call returns an empty array when nothing matches, so a missing
                // file type is skipped without error.
                sFiles = System.IO.Directory.GetFiles(sSourcePath, "EBSPc2.*");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }

                // Project files; the following groups add user settings, XML, solution,
                // solution-options, C# source, resource, text, class-diagram and config files,
                // each by the same loop.
                sFiles = System.IO.Directory.GetFiles(sSourcePath, "*.csproj");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }


                sFiles = System.IO.Directory.GetFiles(sSourcePath, "*.user");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }

                sFiles = System.IO.Directory.GetFiles(sSourcePath, "*.xml");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }

                sFiles = System.IO.Directory.GetFiles(sSourcePath, "*.sln");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }

                sFiles = System.IO.Directory.GetFiles(sSourcePath, "*.suo");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }

                sFiles = System.IO.Directory.GetFiles(sSourcePath, "*.cs");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }

                sFiles = System.IO.Directory.GetFiles(sSourcePath, "*.resx");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }



                sFiles = System.IO.Directory.GetFiles(sSourcePath, "*.txt");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }

                sFiles = System.IO.Directory.GetFiles(sSourcePath, "*.cd");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }

                sFiles = System.IO.Directory.GetFiles(sSourcePath, "*.config");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    oC1Zip.Entries.Add(sFile);
                }

                // The pattern includes the Properties subfolder, so these files are found there
                // rather than in the top level.
                sFiles = System.IO.Directory.GetFiles(sSourcePath, @"Properties\*.*");
                for (int x = 0; x < sFiles.Length; x++)
                {
                    sFile = sFiles[x];
                    // The second argument sets the entry name to Properties\ plus the bare file
                    // name, so these files keep their folder in the archive instead of landing
                    // beside the top-level files.
                    oC1Zip.Entries.Add(sFile, @"Properties\" + Path.GetFileName(sFile));
                }

            }


            /// <summary>
            /// Untyped shared slot: get and set go straight to _sValue with no checks, so it holds
            /// whatever string was last stored, or null before the first set.
            /// </summary>
            public static string _
            {
                get
                {
                    return _sValue;
                }
                set
                {
                    _sValue = value;
                }
            }
        }


        /// <summary>
        /// Extension methods that move between DateTime values and longs holding eight yyyyMMdd
        /// digits, plus date arithmetic that accepts fractional months.
        /// </summary>
        public static class DateTimeExtension
        {
            /// <summary>
            /// Applies days first, then whole months, then a half month, then whole years, and
            /// returns the shifted copy; the order matters because AddMonths and AddYears clamp to
            /// the last valid day. For example, a 31st plus one month lands on the last day of a
            /// shorter month, so adding the days afterwards would give a different result.
            /// </summary>
            public static DateTime AddEx(this DateTime dtDate, double dYears, double dMonths, double dDays)
            {
                double dFraction;

                // Day offsets are applied first and may be fractional, because DateTime.AddDays
                // accepts a double.
                if (dDays != 0)
                {
                    dtDate = dtDate.AddDays(dDays);
                }


                // Month handling splits the value into a whole part and a fraction; only a
                // fraction of exactly +0.5 is supported.
                if (dMonths != 0)
                {
                    dFraction = 0;
                    // Values strictly between -1 and 1 skip AddMonths, leaving only a fraction to
                    // deal with.
                    if (dMonths >= 1 || dMonths <= -1)
                    {
                        dtDate = dtDate.AddMonths((int)Math.Truncate(dMonths));
                    }
                    // For a negative value the fraction is also negative: -1.5 gives -0.5. That
                    // does not equal 0.5, so it falls through to the message below.
                    dFraction = dMonths - Math.Truncate(dMonths);
                    // Exact comparison with 0.5 works for values such as 2.5, whose fraction is
                    // exactly representable in binary; a value like 0.49 goes to the message
                    // branch.
                    if (dFraction == 0.5)
                    {
                        // Half a month is read as a move to roughly the middle or the start of a
                        // month: the 10th becomes the 24th, while the 14th becomes the 28th.
                        if (dtDate.Day < 15)
                        {
                            dtDate = dtDate.AddDays(14);
                        }
                        else
                        {
                            // From the 15th onward, the date jumps to the next month and then back
                            // to its first day: the 20th becomes the 1st of the following month.
                            dtDate = dtDate.AddMonths(1);
                            // Subtracting Day minus one days lands on day 1; for the 20th that is
                            // AddDays(-19).
                            dtDate = dtDate.AddDays(-1 * dtDate.Day + 1);
                        }
                    }
                    else if (dFraction != 0)
                    {
                        // Any other fraction only shows this message on the UI thread; the
                        // fraction is then ignored and the whole months already added stay in
                        // place.
                        MessageBox.Show("Only .5 of a month is implemented");
                    }
                }

                // Years are applied last, after days and months.
                if (dYears != 0)
                {
                    dFraction = 0;
                    if (dYears >= 1 || dYears <= -1)
                    {
                        // Only the whole part of the years is used; AddYears moves the 29th of
                        // February to the 28th in a non-leap year.
                        dtDate = dtDate.AddYears((int)Math.Truncate(dYears));
                    }
                    // The fractional part of the years is never applied to the date; it is checked
                    // only to decide whether to show the message.
                    dFraction = dYears - Math.Truncate(dYears);
                    if (dFraction != 0)
                    {
                        // A fractional year only triggers this message box, and the date keeps
                        // just the whole-year shift.
                        MessageBox.Show("Fractions of years is implemented");
                    }

                }

                // DateTime is a value type, so the parameter was a copy; the caller's variable is
                // unchanged and must take this return value.
                return dtDate;
            }

            /// <summary>
            /// Reads the long as eight yyyyMMdd digits: the first four digits become the year,
            /// digits five and six the month, and the last two the day.
            /// </summary>
            public static DateTime ConvertLongToDate(this long lDate)
            {
                string sDate = lDate.ToString();
                // Any value that does not print as exactly eight characters, such as 0 or a
                // seven-digit number, is replaced by a fixed fallback string instead of failing.
                if (sDate.Length != 8)
                {
                    sDate = "19800101";
                }

                // An eight-digit value with an impossible month or day, such as 13 or 32, makes
                // the DateTime constructor throw ArgumentOutOfRangeException; the length check
                // above does not guard against that.
                return new DateTime(Convert.ToInt32(sDate.Substring(0, 4)), Convert.ToInt32(sDate.Substring(4, 2)), Convert.ToInt32(sDate.Substring(sDate.Length - 2, 2)));
            }

            /// <summary>
            /// Same parsing and fallback as ConvertLongToDate, but it rearranges the digits into
            /// month/day/year text without building a DateTime, so impossible month or day digits
            /// pass through unchecked.
            /// </summary>
            public static string ConvertLongToDateStringUSA(this long lDate)
            {
                string sDate = lDate.ToString();
                if (sDate.Length != 8)
                {
                    sDate = "19800101";

                }

                // Output is MM/dd/yyyy with the leading zeros kept, because the digits are copied
                // as text rather than reparsed.
                return sDate.Substring(4, 2) + "/" + sDate.Substring(sDate.Length - 2, 2) + "/" + sDate.Substring(0, 4);
            }


            /// <summary>
            /// Inverse of ConvertLongToDate: the time of day is dropped, so converting back gives
            /// midnight of the same day.
            /// </summary>
            public static long ConvertDateToLong(this DateTime dtDate)
            {
                // The eight-digit result fits in Int32 for any DateTime year, because the largest
                // value has eight digits and is below 2,147,483,647; it is then widened to long.
                return Convert.ToInt32(string.Format("{0:yyyyMMdd}", dtDate));
            }
        }

        /// <summary>
        /// Substring helpers that return a shorter result instead of throwing when the request runs
        /// past the end of the string. A null string still throws, because each method reads
        /// value.Length.
        /// </summary>
        public static class StringExtensions
        {
            /// <summary>
            /// Returns the first length characters, or the whole string when it is shorter; for
            /// example, "abc".Left(5) gives "abc". A negative length reaches Substring and throws.
            /// </summary>
            public static string Left(this string value, int length)
            {
                if (value.Length < length)
                    return value;
                else
                    return value.Substring(0, length);
            }
            /// <summary>
            /// Returns the last length characters, or the whole string when it is shorter; for
            /// example, "abcdef".Right(2) gives "ef".
            /// </summary>
            public static string Right(this string value, int length)
            {
                // The check is equivalent to value.Length < length; a negative length passes it
                // and Substring then throws.
                if (value.Length - length < 0)
                    return value;
                else
                    return value.Substring(value.Length - length, length);
            }

            /// <summary>
            /// Start is zero-based, as in String.Substring. "abcdef".Mid(2, 3) gives "cde".
            /// </summary>
            public static string Mid(this string value, int Start, int length)
            {
                // A request that runs past the end returns an empty string rather than the
                // characters that do exist: "abcdef".Mid(4, 3) has 4 + 3 = 7, which is more than
                // 6, so it yields "" instead of "ef".
                if (Start + length > value.Length)
                    return "";
                else
                    return value.Substring(Start, length);
            }
        }
    }
}
