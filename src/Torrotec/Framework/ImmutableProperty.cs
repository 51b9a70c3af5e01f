namespace Torrotec.Framework
{
    /// <summary>
    /// Specifies a database column as immutable, this does not indicate a database CONSTRAIN, 
    /// instead it indicates the database framework can throw an exception if an entity 
    /// with this propertyis trying to be sent to the database with maverick framework. 
    /// This means another application can modify your entities created by maverick and possibly invalidate the entity internal integrity.
    /// 
    /// This immutable means that once the column is set, it cannot be canged, and any new entity added to the database 
    /// will ignore this entity is already existent in the database.
    /// </summary>
    public class ImmutableProperty
    {
        /// <summary>
        /// Holds no state and performs no checks of its own.
        /// </summary>
        public ImmutableProperty()
        {
        }
    }
}
