using System.Collections.Generic;

namespace ZALDENO
{
    /// <summary>
    /// What the QC report print page gets through the session (BU.PrintQCReportDetail): the
    /// module the documents were chosen from, their organisation and the reports found.
    /// </summary>
    public class QCReportPrintDetail
    {
        public int QCMainModule { get; set; }

        public string OrganizationId { get; set; }

        public List<QCReportModuleDetail> lstModuleDetail { get; set; }
    }
}
