/*
 * Declares an empty public class whose constructor does nothing.
 */
namespace DAL
{
    public class Class1
    {
        public Class1()
        {

        }
    }
}
