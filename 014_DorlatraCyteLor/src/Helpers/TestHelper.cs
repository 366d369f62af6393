/*
 * Instance class whose single method Test has an empty body.
 */
namespace Dorlatra.CyteLor.Helpers
{
    public class TestHelper
    {
        public void Test()
        {
        }
    }
}
