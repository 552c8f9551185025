using UnityEngine;
using TabTale;

namespace TabTale.Zenmenia
{
}
