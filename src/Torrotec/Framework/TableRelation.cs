/*
 * Immutable record of one navigation link, built by TableRelationManager. It holds the related
 * DbSet, the navigation property on this table's entity, the foreign-key property and the
 * constraint type.
 */
using Torrotec.Framework.Database;
namespace Torrotec.Framework
{
    public class TableRelation
    {
        private readonly DbSet dbSet;
        private readonly string propertyReferenceName;
        private readonly ConstrainmentType constrainmentType;
        /// <summary>
        /// In a principal relation this names the foreign key on the related entity. In a dependent
        /// relation it names the foreign key on this table's own entity.
        /// </summary>
        private readonly string foreignKeyPropertyName;

        public TableRelation(DbSet dbSet, string propertyReferenceName, string foreignKeyPropertyName, ConstrainmentType constrainmentType)
        {
            this.dbSet = dbSet;
            this.propertyReferenceName = propertyReferenceName;
            this.constrainmentType = constrainmentType;
            this.foreignKeyPropertyName = foreignKeyPropertyName;
        }

        public DbSet DbSet
        {
            get
            {
                return dbSet;
            }
        }

        public string PropertyReferenceName
        {
            get
            {
                return propertyReferenceName;
            }
        }

        public ConstrainmentType ConstrainmentType
        {
            get
            {
                return constrainmentType;
            }
        }

        public string ForeignKeyPropertyName
        {
            get
            {
                return foreignKeyPropertyName;
            }
        }
    }
}
