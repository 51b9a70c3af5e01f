/*
 * Game resource from the API; it adds no fields of its own to JsonApiObject.
 */
using FullSerializer;
using JsonApi;
namespace Torrotec.Framework.API
{
	public class GameDTO : JsonApi.JsonApiObject
	{
	}
}
