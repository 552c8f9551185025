/*
 * Wraps an object with a manual reference count. Reference increments it, Unreference decrements
 * but never below zero, and hasReferences is true while the count is positive.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	public class TallenorRCObject <T> {
		public TallenorRCObject (T pObj) {
			mObjEnerty = pObj;
			mRefCount = 0;
		}

		private T mObjEnerty;
		public T ObjectEnerty {
			get {
				return mObjEnerty;
			}
		}

		private int mRefCount;
		public bool hasReferences {
			get {
				return mRefCount > 0;
			}
		}

		public int ReferenceCount {
			get {
				return mRefCount;
			}
		}

		public void Reference () {
			++mRefCount;
		}

		public void Unreference () {
			if (mRefCount > 0) {
				--mRefCount;
			}
		}
	}
}
