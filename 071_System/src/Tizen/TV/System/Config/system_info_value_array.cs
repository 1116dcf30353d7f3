/*
 * A count paired with an unmanaged int pointer, as filled in by GetIntArray's native call.
 */
namespace Tizen.TV.System.Config
{
    public unsafe struct system_info_value_array
    {

        public int value_num;
        public unsafe int* values;

        public system_info_value_array(int v, int*p)
        {
            value_num = 0;
            values = p;
        }
    }
}
