/*
 * Holds a class whose constructor and Test method both do nothing.
 */
namespace Dorlatra.CyteLor.Helpers
{
    public class TestHelper
    {
        public TestHelper()
        {

        }

        public void Test()
        {
        }
    }
}
