/*
 * Keeps one shared AutoMapper IMapper in a static field, read and replaced through a public
 * property.
 */
using AutoMapper;
namespace PurchasesOrders.Initializer.Map
{
    public static class CustomMapper
    {
        public static IMapper MapperObject
        {
            get
            {
                // Null until something assigns the property.
                return CustomMapper.vrcMapper;
            }
            set
            {
                CustomMapper.vrcMapper = value;
            }
        }

        private static IMapper vrcMapper;
    }
}
