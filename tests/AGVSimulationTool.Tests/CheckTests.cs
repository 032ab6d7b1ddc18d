using Xunit;

namespace AGVSimulationTool.Tests
{
    public class CheckTests
    {
        [Fact]
        public void Crc()
        {
            var m = new Manager();
            Assert.Equal(new byte[] { 0x4B, 0x37 }, DataCheck.GetCRC(System.Text.Encoding.ASCII.GetBytes("123456789"), 0, 8));
        }
    }
}
