/*
 * Plain record of one composite attribute definition, loaded by CompositeAttributeMapper.
 */
namespace Domain.CompositeAttributes
{
    using Infrastructure.ORM;

    public class CompositeAttribute : DbParametricItem
    {
        public int Id { get; set; }
        public string TargetType { get; set; }
        /// <summary>
        /// Property ids whose item values fill the Picture format, in this order.
        /// </summary>
        public string[] Columns { get; set; }
        public string Picture { get; set; }
        public string Name { get; set; }
        public string GroupName { get; set; }
        public string Tooltip { get; set; }
        public int Position { get; set; }
        public bool ShowInPane { get;set; }
    }
}
