/*
 * Maps a relation's ConstrainmentType to what removing an entity does. SetNull and any other value
 * pass without action, while Cascade and Restrict throw NotImplementedException.
 */
using System;

namespace Torrotec.Framework
{
    public class TableConstraints
    {
        public TableConstraints()
        {

        }

        public void TestConstraints(EntityStateEntry entityToRemove)
        {

        }

        /// <summary>
        /// Chosen per relation from its ConstrainmentType; neither the relation nor the entry is
        /// changed.
        /// </summary>
        private void TestConstraintOnRelation(EntityStateEntry entityToRemove, TableRelation relation)
        {
            switch (relation.ConstrainmentType)
            {
                case ConstrainmentType.SetNull:
                    {
                        break;
                    }
                case ConstrainmentType.Cascade:

                    throw new NotImplementedException("CASCADE CONSTRAINT NOT SUPPORTED");

                case ConstrainmentType.Restrict:

                    throw new NotImplementedException("RESTRICT CONSTRAINT NOT SUPPORTED");

                default:
                    break;
            }
        }
    }
}
