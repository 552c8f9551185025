using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Boomlagoon.JSON;
