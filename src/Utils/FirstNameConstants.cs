/*
 * The parts that the nickname screen joins into a random name: a family name and a given name.
 */
namespace utils
{
    public class FirstNameConstants
    {
        public static readonly string[] FIRSTNAME = { "赵", "钱", "孙", "李", "周", "吴", "郑", "王", "刘", "张", "关", "马", "黄", "诸葛", "司马" };

        public static readonly string[] LASTNAME = { "云", "飞", "羽", "亮", "超", "忠", "瑜", "权", "策", "懿", "备", "操", "昭", "维", "岱" };
    }
}
