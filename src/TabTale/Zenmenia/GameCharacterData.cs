using LitJson;
using TabTale;
using UnityEngine;

namespace TabTale.Zenmenia 
{
}
