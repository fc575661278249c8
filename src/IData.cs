/*
 * Generic contract to list, read, create, update and delete items of type T by string id.
 */
namespace IXVEVO.Selbelia.Web
{
    using System.Collections.Generic;

    public interface IData<T>
    {
        List<T> Get(string[] filterList);
        T Get(string id);
        T Create(T model);
        T Update(T model);
        void Delete(string id);
    }
}
