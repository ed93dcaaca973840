namespace ZALDENO
{
    /// <summary>
    /// One QC report found for a document, an item of it or one of its batches
    /// (ZU.GetQCReportPrintDetails). Dates are text in CS.ddMMyyyy.
    /// </summary>
    public class QCReportModuleDetail
    {
        public int QCReportId { get; set; }

        public int eModule { get; set; }

        public string ModuleId { get; set; }

        public string ModuleNo { get; set; }

        public string ModuleDate { get; set; }

        public string ContactName { get; set; }

        public string ItemId { get; set; }

        public string ItemName { get; set; }

        public string BatchInId { get; set; }

        public string BatchNumber { get; set; }

        public string ExternalBatchNumber { get; set; }

        public string ManufacturerDate { get; set; }

        public string ExpiryDate { get; set; }
    }
}
