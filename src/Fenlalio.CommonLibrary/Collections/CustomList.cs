/*
 * A generic list that derives from List<T> and adds no members.
 */
using System.Collections.Generic;

namespace Fenlalio.CommonLibrary.Collections {
    public class CustomList<T> : List<T> {
    }
}
