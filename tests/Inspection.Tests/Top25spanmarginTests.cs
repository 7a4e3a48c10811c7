using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Inspection.Tests
{
    public class Top25spanmarginTests
    {
        private static readonly DateTime gdStart = new DateTime(2024, 3, 1);
        private static readonly DateTime gdEnd = new DateTime(2024, 3, 31);

        [Fact]
        public void ClosedConnectionOrFailureGivesNullAndMessage()
        {
            var loClosed = Database.Context(false);
            Assert.Null(new Inspectionofbooksofaccounts().getTop25spanmargin(gdStart, gdEnd, loClosed));
            Assert.Equal("Db Connection Failed", loClosed.gcErrormessage);
            Assert.Null(loClosed.gcConn);

            // An empty branch id fails in Substring before any adapter exists.
            var loFailing = Database.Context();
            loFailing.gcBranchid = "";
            Assert.Null(new Inspectionofbooksofaccounts().getTop25spanmargin(gdStart, gdEnd, loFailing));
            Assert.StartsWith("Cannot Load Records Due To Unexcepted Error", loFailing.gcErrormessage);
            Assert.Null(loFailing.gcConn);
        }
    }
}
