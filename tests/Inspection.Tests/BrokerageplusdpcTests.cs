using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Inspection.Tests
{
    public class BrokerageplusdpcTests
    {
        private static readonly DateTime gdStart = new DateTime(2024, 3, 1);
        private static readonly DateTime gdEnd = new DateTime(2024, 3, 31);

        [Fact]
        public void ClosedConnectionAndFailingQueryGiveNullAndMessage()
        {
            var loContext = Database.Context(false);
            Assert.Null(new Inspectionofbooksofaccounts().Brokerageplusdpc(gdStart, gdEnd, loContext));
            Assert.Equal("Statement Generator Facility is not available.\n", loContext.gcErrormessage);
            Assert.Null(loContext.gcConn);

            // Firm 2 has no branch table rbrmst2.
            loContext = Database.Context();
            loContext.gcFirmnumber = "2";
            Assert.Null(new Inspectionofbooksofaccounts().Brokerageplusdpc(gdStart, gdEnd, loContext));
            Assert.StartsWith("Error: ", loContext.gcErrormessage);
            Assert.Null(loContext.gcConn);
        }
    }
}
