/*
 * Wraps a native image object, held as a raw pointer in pDibObject, and passes loading, filtering,
 * resizing, drawing, clipboard, saving and EXIF queries on to the Functions.DIB* routines.
 * Operations on the current image run only while IsValid reports a non-null pointer; otherwise
 * they do nothing or return zero, false, null or an empty string. The Create* methods and
 * CreateFromFile call Destroy to free the current image, store the new pointer and then notify an
 * optional owner through its ONFABPAINTLIB method. Filters and resizers that work on 32 bits per
 * pixel first swap in a 32-bit copy while owner notifications are suspended. The EXIF getters ask
 * the native side for a text length, allocate a buffer, fetch the text and free the buffer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using RTFuncs = VulcanRTFuncs.Functions;
using Win32Api = VulcanVOWin32APILibrary.Functions;

namespace EvmeTro
{
	/// <summary>
	/// Owns at most one native image at a time; every loader frees the previous one through Destroy
	/// before replacing pDibObject.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class FabPaintLib
	{
		/// <summary>
		/// Native image handle; null means no image, which is what IsValid tests. It is public, so
		/// any code assigning it directly bypasses Destroy and the owner notifications.
		/// </summary>
		public unsafe void* pDibObject;
		/// <summary>
		/// Optional listener taken from the second constructor argument; only objects that expose
		/// an ONFABPAINTLIB method are ever called.
		/// </summary>
		protected object oOwner;
		/// <summary>
		/// Set to true only around the internal Destroy calls that replace the image with its
		/// 32-bit copy, so the owner never sees a DESTROY event for that swap.
		/// </summary>
		protected bool lSuspendNotification;
		/// <summary>
		/// Optional multi-page container from the third constructor argument; Destroy unlocks this
		/// page in it and then drops the reference.
		/// </summary>
		protected FabMultiPage oContainer;
		/// <summary>
		/// Selects which EXIF entry points are used: -1, set by the constructor, picks the plain
		/// DIBEXIF* calls, and any other value is passed to the *Ex variants.
		/// </summary>
		protected int nExifModel;


		/// <summary>
		/// Late-bound call of owner.ONFABPAINTLIB(this, symEvent); skipped when there is no owner,
		/// the owner lacks that method, or notifications are suspended.
		/// </summary>
		public virtual void __NotifyOwner(__Symbol symEvent)
		{
			if (oOwner != null)
			{
				if (RTFuncs.IsMethod(oOwner, "ONFABPAINTLIB") && !lSuspendNotification)
				{
					// RTFuncs.Send takes the target, then the method name, then the arguments, so
					// the owner receives this object followed by the event symbol.
					RTFuncs.Send(new __Usual[] { new __Usual(oOwner), (__Usual)new __Symbol("ONFABPAINTLIB"), new __Usual((object)this), (__Usual)symEvent });
				}
			}
		}


		/// <summary>
		/// Frees the native image and resets the object to the invalid state; calling it again is
		/// harmless because the IsValid check stops a second delete.
		/// </summary>
		public virtual unsafe void Destroy(params __Usual[] args)
		{
			if (IsValid)
			{
				if (oContainer != null)
				{
					// The container is released before the native image is deleted, so it is told
					// about this page while the pointer is still set.
					oContainer.UnlockPage(this, false);
					oContainer = null;
				}

				Functions.DIBDelete(pDibObject);
				// Clearing the pointer makes IsValid false; the replace-with-copy pattern in the
				// filters depends on this before it assigns the new pointer.
				pDibObject = null;

				__NotifyOwner(new __Symbol("DESTROY"));
			}
		}


		/// <summary>
		/// Finalizer: releases the native image if one is still held, then unregisters this object
		/// with the runtime's axit list.
		/// </summary>
		~FabPaintLib()
		{
			Destroy();
			RTFuncs.UnregisterAxit(this);
		}


		/// <summary>
		/// Reads biBitCount from the native bitmap info header; returns 0 when there is no image.
		/// </summary>
		public virtual unsafe ushort BitPerPixel
		{
			get
			{
				ushort wBitPerPixel = 0;

				if (IsValid)
				{
					_WINBITMAPINFO* pInfo;
					pInfo = Functions.DIBGetInfo(pDibObject);

					wBitPerPixel = pInfo->bmiHeader.biBitCount;
				}

				return wBitPerPixel;
			}
		}


		/// <summary>
		/// Copy-then-swap pattern shared by the filters: a 32-bit copy is made before Destroy frees
		/// the source. For an 8-bit image, a new 32-bit copy replaces it and the contrast call
		/// works on that copy, followed by a single CONTRAST event.
		/// </summary>
		public virtual unsafe void ChangeContrast(double rContrast, byte bOffset)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					// The copy has to exist before Destroy runs, because Destroy deletes the image
					// this call reads from.
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);
					// Only for internal use, do not notify the owner
					lSuspendNotification = true;
					Destroy();

					// Notifications are re-enabled before the filter runs, so the final event
					// still reaches the owner.
					lSuspendNotification = false;
					pDibObject = pNewBitmap;
				}

				Functions.DIBContrast(pDibObject, rContrast, bOffset);
				__NotifyOwner(new __Symbol("CONTRAST"));
			}
		}


		/// <summary>
		/// Same 32-bit copy-then-swap as ChangeContrast; the event symbol here comes from
		/// String2Symbol("Intensity").
		/// </summary>
		public virtual unsafe void ChangeIntensity(double rIntensity, byte bOffset, double rExponent)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);
					// Only for internal use, do not notify the owner
					lSuspendNotification = true;
					Destroy();

					lSuspendNotification = false;
					pDibObject = pNewBitmap;
				}

				Functions.DIBIntensity(pDibObject, rIntensity, bOffset, rExponent);
				__NotifyOwner(RTFuncs.String2Symbol("Intensity"));
			}
		}


		/// <summary>
		/// Plain accessor for nExifModel; the new value affects every later EXIFTagCount and EXIF
		/// getter call.
		/// </summary>
		public virtual int EXIFModel
		{
			get
			{
				return nExifModel;
			}

			set
			{
				nExifModel = value;
			}
		}

		/// <summary>
		/// Converts to 32 bits per pixel if needed, as ChangeContrast does, then applies the
		/// lightness change and sends LIGHTNESS.
		/// </summary>
		public virtual unsafe void ChangeLightness(int iLightness)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);

					// Only for internal use, do not notify the owner
					lSuspendNotification = true;
					Destroy();

					lSuspendNotification = false;
					pDibObject = pNewBitmap;
				}

				Functions.DIBLightness(pDibObject, iLightness);
				__NotifyOwner(new __Symbol("LIGHTNESS"));
			}
		}


		/// <summary>
		/// Returns the description text for the EXIF tag at index dwPos, or "" when there is no
		/// image, no tags, or a zero length.
		/// </summary>
		public virtual unsafe string EXIFGetTagDescription(uint dwPos)
		{
			void* pDescription = null;

			int nSize;
			string cDescription = "";

			if (IsValid)
			{
				if (EXIFTagCount > 0)
				{
					if (EXIFModel == -1)
					{
						// First call with a null buffer and size 0 returns the length needed for
						// the text.
						nSize = Functions.DIBEXIFGetTagDescription(pDibObject, dwPos, (__Psz)pDescription, 0);
						if (nSize > 0)
						{
							// One extra byte is reserved, presumably for the terminator: a
							// reported length of 12 gives a 13-byte buffer. checked makes an
							// overflow throw instead of wrapping to a tiny allocation.
							nSize = checked(nSize + 1);
							pDescription = RTFuncs.MemAlloc(checked((uint)nSize));

							nSize = Functions.DIBEXIFGetTagDescription(pDibObject, dwPos, (__Psz)pDescription, nSize);
							// The length from the second call, not the buffer size, decides how
							// many bytes become the string.
							cDescription = RTFuncs.Mem2String(pDescription, checked((uint)nSize));

							RTFuncs.MemFree(pDescription);
						}
					}
					else
					{
						// Same two-call sequence through the *Ex entry point, with the selected
						// EXIFModel passed along.
						nSize = Functions.DIBEXIFGetTagDescriptionEx(pDibObject, dwPos, (__Psz)pDescription, 0, EXIFModel);
						if (nSize > 0)
						{
							nSize = checked(nSize + 1);
							pDescription = RTFuncs.MemAlloc(checked((uint)nSize));

							nSize = Functions.DIBEXIFGetTagDescriptionEx(pDibObject, dwPos, (__Psz)pDescription, nSize, EXIFModel);
							cDescription = RTFuncs.Mem2String(pDescription, checked((uint)nSize));

							RTFuncs.MemFree(pDescription);
						}
					}
				}
			}

			return cDescription;
		}

		/// <summary>
		/// Returns a new wrapper around a native copy made at bpp bits per pixel (bpp is passed
		/// through unchanged, 0 by default), or null when there is no image. The copy has no owner
		/// or container, so it sends no notifications.
		/// </summary>
		public virtual unsafe FabPaintLib Copy(int bpp = 0)
		{
			if (IsValid)
			{
				void* pNewPicture;
				pNewPicture = Functions.DIBCreateCopy(pDibObject, bpp);

				// Only the pointer is passed to the constructor, so it takes the IsPtr branch and
				// keeps the pointer without loading anything.
				FabPaintLib pNewZalvozoPictureLib = new FabPaintLib((__Usual)(IntPtr)pNewPicture);

				return pNewZalvozoPictureLib;
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// Draws into a window using destination and source rectangles; the caller owns both
		/// rectangles.
		/// </summary>
		public virtual unsafe void StretchEx(void* hWnd, _winRECT* pRectDest, _winRECT* pRectSrc)
		{
			if (IsValid)
			{
				Functions.DIBStretchEx(pDibObject, hWnd, pRectDest, pRectSrc);
			}
		}

		/// <summary>
		/// Positional arguments: args[0] is a file name or an image pointer, args[1] the owner,
		/// args[2] the multi-page container; missing or non-matching arguments are ignored.
		/// </summary>
		public unsafe FabPaintLib(params __Usual[] args)
		{
			__Usual cFile = default(__Usual);
			__Usual oOwner = default(__Usual);
			__Usual oMultiContainer = default(__Usual);

			if (args != null && args.Length > 0)
			{
				cFile = args[0];
				if (args.Length > 1)
				{
					oOwner = args[1];
					if (args.Length > 2)
					{
						oMultiContainer = args[2];
					}
				}
			}

			// The owner is stored before any loading happens, so the CREATEFROMFILE or INITPTR
			// event raised below already reaches it.
			if (RTFuncs.IsObject(oOwner))
			{
				this.oOwner = __Usual.ToObject(oOwner);
			}

			if (RTFuncs.IsString(cFile))
			{
				CreateFromFile((string)cFile);
			}
			else if (RTFuncs.IsPtr(cFile))
			{
				// Takes over an existing native image pointer as is; Destroy and the finalizer
				// will delete it later.
				pDibObject = (void*)cFile;
				__NotifyOwner(new __Symbol("INITPTR"));
			}

			if (RTFuncs.IsObject(oMultiContainer))
			{
				oContainer = (FabMultiPage)__Usual.ToObject(oMultiContainer);
			}

			// EXIF filtering is switched off only at the end, so the plain EXIF calls are the
			// default once construction is done.
			nExifModel = -1;  // Filter mode off
		}


		/// <summary>
		/// Replaces the current image with one loaded from cFile and returns IsValid, so a failed
		/// load leaves the object empty and returns false.
		/// </summary>
		public virtual unsafe bool CreateFromFile(string cFile)
		{
			List<IntPtr> strList = null;

			try
			{
				strList = new List<IntPtr>();

				Destroy();

				// String2Psz records the unmanaged copy of the name in strList; the finally block
				// frees it whether the load succeeds or throws.
				pDibObject = Functions.DIBCreateFromFile(new __Psz(CompilerServices.String2Psz(cFile, strList)));
				__NotifyOwner(new __Symbol("CREATEFROMFILE"));

				return IsValid;
			}
			finally
			{
				CompilerServices.String2PszRelease(strList);
			}
		}


		/// <summary>
		/// Copies the current image to the clipboard; does nothing when there is no image.
		/// </summary>
		public virtual unsafe void ToClipboard(params __Usual[] args)
		{
			if (IsValid)
			{
				Functions.DIBToClipboard(pDibObject);
			}
		}


		/// <summary>
		/// Replaces the current image with a new blank bitmap of the given size and depth (16x16 at
		/// 8 bpp by default) and reports success through IsValid.
		/// </summary>
		public virtual unsafe bool Create(int nWidth = 16, int nHeight = 16, ushort nBpp = 8, bool lAlpha = false)
		{
			Destroy();

			pDibObject = Functions.DIBCreate(nWidth, nHeight, nBpp, lAlpha);

			__NotifyOwner(new __Symbol("CREATE"));

			return IsValid;
		}


		/// <summary>
		/// Builds a new image from a bitmap handle after freeing the current one; the handle is not
		/// deleted here.
		/// </summary>
		public virtual unsafe bool CreateFromHBitmap(void* hBitmap)
		{
			Destroy();

			pDibObject = Functions.DIBCreateFromHBitmap(hBitmap);
			__NotifyOwner(new __Symbol("CREATEFROMHBITMAP"));

			return IsValid;
		}


		/// <summary>
		/// Same replace pattern, built from a DIB handle.
		/// </summary>
		public virtual unsafe bool CreateFromHDib(void* hDib)
		{
			Destroy();

			pDibObject = Functions.DIBCreateFromHDib(hDib);
			__NotifyOwner(new __Symbol("CREATEFROMHDIB"));

			return IsValid;
		}


		/// <summary>
		/// Builds the image from nSize bytes starting at pbImage; the caller keeps ownership of
		/// that memory.
		/// </summary>
		public virtual unsafe bool CreateFromPtr(byte* pbImage, int nSize)
		{
			Destroy();

			pDibObject = Functions.DIBCreateFromPTR(pbImage, nSize);
			__NotifyOwner(new __Symbol("CREATEFROMPTR"));

			return IsValid;
		}


		/// <summary>
		/// Loads a resource by numeric ID: the ID is passed in the pointer-sized name argument,
		/// following the Win32 convention for integer resource IDs.
		/// </summary>
		public virtual unsafe bool CreateFromResourceID(void* hInst, uint nID)
		{
			Destroy();

			pDibObject = Functions.DIBCreateFromResource(hInst, (__Psz)(int)nID);
			__NotifyOwner(new __Symbol("CREATEFROMRESOURCEID"));

			return IsValid;
		}


		/// <summary>
		/// Loads a resource by name; the temporary unmanaged copy of cResName is released in the
		/// finally block.
		/// </summary>
		public virtual unsafe bool CreateFromResourceName(void* hInst, string cResName)
		{
			List<IntPtr> strList = null;

			try
			{
				strList = new List<IntPtr>();

				Destroy();

				pDibObject = Functions.DIBCreateFromResource(hInst, new __Psz(CompilerServices.String2Psz(cResName, strList)));
				__NotifyOwner(new __Symbol("CREATEFROMRESOURCENAME"));

				return IsValid;
			}
			finally
			{
				CompilerServices.String2PszRelease(strList);
			}
		}


		/// <summary>
		/// Captures the screen rectangle as a temporary bitmap, builds the image from it, then
		/// deletes the temporary bitmap.
		/// </summary>
		public virtual unsafe bool CreateFromScreen(int nLeft, int nTop, int nRight, int nBottom)
		{
			Destroy();

			void* hDib;

			hDib = Functions.DIBCopyScreenToBitmap(nLeft, nTop, nRight, nBottom);

			pDibObject = Functions.DIBCreateFromHBitmap(hDib);
			__NotifyOwner(new __Symbol("CREATEFROMSCREEN"));

			// The intermediate bitmap is deleted only after DIBCreateFromHBitmap has used it, and
			// it is deleted even when creation failed.
			Win32Api.DeleteObject(hDib);
			return IsValid;
		}


		/// <summary>
		/// Crops in place to the given bounds; the argument order is X min, X max, Y min, Y max.
		/// </summary>
		public virtual unsafe void Crop(int XMin, int XMax, int YMin, int YMax)
		{
			if (IsValid)
			{
				Functions.DIBCrop(pDibObject, XMin, XMax, YMin, YMax);
				__NotifyOwner(new __Symbol("CROP"));
			}
		}


		/// <summary>
		/// Converts to 32 bits per pixel if needed, then resizes with bilinear filtering and sends
		/// RESIZEBILINEAR.
		/// </summary>
		public virtual unsafe void ReSizeBilinear(int NewXSize, int NewYSize)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);
					// Only for internal use, do not notify the owner

					lSuspendNotification = true;

					Destroy();

					lSuspendNotification = false;

					pDibObject = pNewBitmap;
				}

				Functions.DIBResizeBilinear(pDibObject, NewXSize, NewYSize);
				__NotifyOwner(new __Symbol("RESIZEBILINEAR"));
			}
		}


		/// <summary>
		/// Looks up an EXIF tag by name using the same length, allocate and fetch sequence as the
		/// index-based getters, returning "" when nothing is found.
		/// </summary>
		public virtual unsafe string EXIFGetTag(string cTagName)
		{
			void* pTag = null;

			int nSize;
			string cTag = "";
			List<IntPtr> strList = null;

			try
			{
				strList = new List<IntPtr>();

				if (IsValid)
				{
					if (EXIFTagCount > 0)
					{
						if (EXIFModel == -1)
						{
							// Every String2Psz call adds another unmanaged copy of cTagName to
							// strList; all of them are released together in the finally block.
							nSize = Functions.DIBEXIFGetTagCommon(pDibObject, new __Psz(CompilerServices.String2Psz(cTagName, strList)), pTag, 0);
							if (nSize > 0)
							{
								nSize = checked(nSize + 1);
								pTag = RTFuncs.MemAlloc(checked((uint)nSize));

								nSize = Functions.DIBEXIFGetTagCommon(pDibObject, new __Psz(CompilerServices.String2Psz(cTagName, strList)), pTag, nSize);
								cTag = RTFuncs.Mem2String(pTag, checked((uint)nSize));

								RTFuncs.MemFree(pTag);
							}
						}
						else
						{
							nSize = Functions.DIBEXIFGetTagCommonEx(pDibObject, new __Psz(CompilerServices.String2Psz(cTagName, strList)), pTag, 0, EXIFModel);
							if (nSize > 0)
							{
								nSize = checked(nSize + 1);
								pTag = RTFuncs.MemAlloc(checked((uint)nSize));

								nSize = Functions.DIBEXIFGetTagCommonEx(pDibObject, new __Psz(CompilerServices.String2Psz(cTagName, strList)), pTag, nSize, EXIFModel);
								cTag = RTFuncs.Mem2String(pTag, checked((uint)nSize));

								RTFuncs.MemFree(pTag);
							}
						}
					}
				}

				return cTag;
			}
			finally
			{
				CompilerServices.String2PszRelease(strList);
			}
		}

		/// <summary>
		/// Same two-call pattern as EXIFGetTagDescription, returning the tag's short name for index
		/// dwPos.
		/// </summary>
		public virtual unsafe string EXIFGetTagShortName(uint dwPos)
		{
			void* pDescription = null;

			int nSize;
			string cDescription = "";

			if (IsValid)
			{
				if (EXIFTagCount > 0)
				{
					if (EXIFModel == -1)
					{
						nSize = Functions.DIBEXIFGetTagShortName(pDibObject, dwPos, (__Psz)pDescription, 0);
						if (nSize > 0)
						{
							nSize = checked(nSize + 1);
							pDescription = RTFuncs.MemAlloc(checked((uint)nSize));

							nSize = Functions.DIBEXIFGetTagShortName(pDibObject, dwPos, (__Psz)pDescription, nSize);
							cDescription = RTFuncs.Mem2String(pDescription, checked((uint)nSize));

							RTFuncs.MemFree(pDescription);
						}
					}
					else
					{
						nSize = Functions.DIBEXIFGetTagShortNameEx(pDibObject, dwPos, (__Psz)pDescription, 0, EXIFModel);
						if (nSize > 0)
						{
							nSize = checked(nSize + 1);
							pDescription = RTFuncs.MemAlloc(checked((uint)nSize));

							nSize = Functions.DIBEXIFGetTagShortNameEx(pDibObject, dwPos, (__Psz)pDescription, nSize, EXIFModel);
							cDescription = RTFuncs.Mem2String(pDescription, checked((uint)nSize));

							RTFuncs.MemFree(pDescription);
						}
					}
				}
			}

			return cDescription;
		}


		/// <summary>
		/// Converts to 32 bits per pixel if needed, then calls DIBRotateDeg; it sends the same
		/// ROTATE event as Rotate, so the owner cannot tell the two apart.
		/// </summary>
		public virtual unsafe void RotateDeg(double angle, uint color)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);
					// Only for internal use, do not notify the owner
					lSuspendNotification = true;

					Destroy();

					lSuspendNotification = false;

					pDibObject = pNewBitmap;
				}

				Functions.DIBRotateDeg(pDibObject, angle, color);
				__NotifyOwner(new __Symbol("ROTATE"));
			}
		}


		/// <summary>
		/// Writes the image to cFileName through DIBSaveAs; with no image nothing is written, but
		/// the name conversion and its release still run.
		/// </summary>
		public virtual unsafe void SaveAs(string cFileName)
		{
			List<IntPtr> strList = null;

			try
			{
				strList = new List<IntPtr>();

				if (IsValid)
				{
					Functions.DIBSaveAs(pDibObject, new __Psz(CompilerServices.String2Psz(cFileName, strList)));
				}
			}
			finally
			{
				CompilerServices.String2PszRelease(strList);
			}
		}


		/// <summary>
		/// Same two-call pattern as EXIFGetTagDescription, returning the value text of the tag at
		/// index dwPos.
		/// </summary>
		public virtual unsafe string EXIFGetTagValue(uint dwPos)
		{
			void* pValue = null;

			int nSize;
			string cValue = "";

			if (IsValid)
			{
				if (EXIFTagCount > 0)
				{
					if (EXIFModel == -1)
					{
						nSize = Functions.DIBEXIFGetTagValue(pDibObject, dwPos, (__Psz)pValue, 0);
						if (nSize > 0)
						{
							nSize = checked(nSize + 1);
							pValue = RTFuncs.MemAlloc(checked((uint)nSize));

							nSize = Functions.DIBEXIFGetTagValue(pDibObject, dwPos, (__Psz)pValue, nSize);

							cValue = RTFuncs.Mem2String(pValue, checked((uint)nSize));

							RTFuncs.MemFree(pValue);
						}
					}
					else
					{
						nSize = Functions.DIBEXIFGetTagValueEx(pDibObject, dwPos, (__Psz)pValue, 0, EXIFModel);
						if (nSize > 0)
						{
							nSize = checked(nSize + 1);
							pValue = RTFuncs.MemAlloc(checked((uint)nSize));

							nSize = Functions.DIBEXIFGetTagValueEx(pDibObject, dwPos, (__Psz)pValue, nSize, EXIFModel);
							cValue = RTFuncs.Mem2String(pValue, checked((uint)nSize));

							RTFuncs.MemFree(pValue);
						}
					}
				}
			}

			return cValue;
		}

		/// <summary>
		/// Number of EXIF tags, taken from DIBEXIFGetSize or its *Ex form depending on EXIFModel; 0
		/// without an image. The EXIF getters use it as a guard and skip the native calls when it
		/// is 0 or less.
		/// </summary>
		public virtual unsafe int EXIFTagCount
		{
			get
			{
				int lRetValue = 0;

				if (IsValid)
				{
					if (EXIFModel == -1)
					{
						lRetValue = Functions.DIBEXIFGetSize(pDibObject);
					}
					else
					{
						lRetValue = Functions.DIBEXIFGetSizeEx(pDibObject, EXIFModel);
					}
				}

				return lRetValue;
			}
		}

		/// <summary>
		/// Unlike the Create* methods, this needs an existing image and does nothing without one;
		/// it passes dwFormat to the native call and then sends FROMCLIPBOARD.
		/// </summary>
		public virtual unsafe void FromClipboard(uint dwFormat = 2)
		{
			if (IsValid)
			{
				Functions.DIBFromClipboard(pDibObject, dwFormat);

				__NotifyOwner(new __Symbol("FROMCLIPBOARD"));
			}
		}


		/// <summary>
		/// Converts to 32 bits per pixel if needed, then turns the image to grayscale and sends
		/// MAKEGRAYSCALE.
		/// </summary>
		public virtual unsafe void GrayScale(params __Usual[] args)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);
					// Only for internal use, do not notify the owner
					lSuspendNotification = true;
					Destroy();

					lSuspendNotification = false;
					pDibObject = pNewBitmap;
				}

				Functions.DIBMakeGrayscale(pDibObject);
				__NotifyOwner(new __Symbol("MAKEGRAYSCALE"));
			}
		}


		/// <summary>
		/// Returns the native handle reported for the image, or null when there is no image.
		/// </summary>
		public virtual unsafe void* Handle(params __Usual[] args)
		{
			void* pRetValue = null;

			if (IsValid)
			{
				pRetValue = Functions.DIBGetHandle(pDibObject);
			}

			return pRetValue;
		}

		/// <summary>
		/// Draws into a device context at the given size and factor; does nothing without an image.
		/// </summary>
		public virtual unsafe void StretchDC(void* hDC, uint nCx, uint nCy, double r8Factor)
		{
			if (IsValid)
			{
				Functions.DIBStretchDC(pDibObject, hDC, nCx, nCy, r8Factor);
			}
		}


		/// <summary>
		/// biHeight from the header; under the Windows bitmap header rules a negative value marks a
		/// top-down bitmap, and it is returned unchanged.
		/// </summary>
		public virtual unsafe int Height
		{
			get
			{
				_WINBITMAPINFO* pInfo;
				int nHeight = 0;

				if (IsValid)
				{
					pInfo = Functions.DIBGetInfo(pDibObject);
					nHeight = pInfo->bmiHeader.biHeight;
				}

				return nHeight;
			}
		}


		/// <summary>
		/// Converts to 32 bits per pixel if needed, then inverts the image and sends INVERT.
		/// </summary>
		public virtual unsafe void Invert(params __Usual[] args)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);
					// Only for internal use, do not notify the owner
					lSuspendNotification = true;
					Destroy();

					lSuspendNotification = false;
					pDibObject = pNewBitmap;
				}

				Functions.DIBInvert(pDibObject);
				__NotifyOwner(new __Symbol("INVERT"));
			}
		}

		public virtual unsafe bool IsValid
		{
			get { return pDibObject != null; }
		}

		/// <summary>
		/// Converts to 32 bits per pixel if needed, then resizes with a box filter of the given
		/// radius and sends RESIZEBOX.
		/// </summary>
		public virtual unsafe void ReSizeBox(int NewXSize, int NewYSize, double NewRadius)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);
					// Only for internal use, do not notify the owner
					lSuspendNotification = true;
					Destroy();
					lSuspendNotification = false;
					pDibObject = pNewBitmap;
				}

				Functions.DIBResizeBox(pDibObject, NewXSize, NewYSize, NewRadius);
				__NotifyOwner(new __Symbol("RESIZEBOX"));
			}
		}


		/// <summary>
		/// Same pattern as ReSizeBox, using a Gaussian filter; sends RESIZEGAUSSIAN.
		/// </summary>
		public virtual unsafe void ReSizeGaussian(int NewXSize, int NewYSize, double NewRadius)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);
					// Only for internal use, do not notify the owner
					lSuspendNotification = true;
					Destroy();
					lSuspendNotification = false;
					pDibObject = pNewBitmap;
				}

				Functions.DIBResizeGaussian(pDibObject, NewXSize, NewYSize, NewRadius);
				__NotifyOwner(new __Symbol("RESIZEGAUSSIAN"));
			}
		}

		/// <summary>
		/// Device-context counterpart of StretchEx, drawing with destination and source rectangles.
		/// </summary>
		public virtual unsafe void StretchExDC(void* hDC, _winRECT* pRectDest, _winRECT* pRectSrc)
		{
			if (IsValid)
			{
				Functions.DIBStretchExDC(pDibObject, hDC, pRectDest, pRectSrc);
			}
		}


		/// <summary>
		/// Same pattern as ReSizeBox, using a Hamming filter; sends RESIZEHAMMING.
		/// </summary>
		public virtual unsafe void ReSizeHamming(int NewXSize, int NewYSize, double NewRadius)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);
					// Only for internal use, do not notify the owner
					lSuspendNotification = true;
					Destroy();
					lSuspendNotification = false;
					pDibObject = pNewBitmap;
				}

				Functions.DIBResizeHamming(pDibObject, NewXSize, NewYSize, NewRadius);
				__NotifyOwner(new __Symbol("RESIZEHAMMING"));
			}
		}


		/// <summary>
		/// Converts to 32 bits per pixel if needed, then calls DIBRotate with the given angle and
		/// fill color.
		/// </summary>
		public virtual unsafe void Rotate(double angle, uint color)
		{
			if (IsValid)
			{
				if (BitPerPixel != 32)
				{
					void* pNewBitmap = Functions.DIBCreateCopy(pDibObject, 32);
					// Only for internal use, do not notify the owner
					lSuspendNotification = true;
					Destroy();

					lSuspendNotification = false;
					pDibObject = pNewBitmap;
				}

				Functions.DIBRotate(pDibObject, angle, color);
				__NotifyOwner(new __Symbol("ROTATE"));
			}
		}

		/// <summary>
		/// JPEG counterpart of SaveAs; the file name is always converted and released, even when
		/// there is no image.
		/// </summary>
		public virtual unsafe void SaveAsJPEG(string cFileName)
		{
			List<IntPtr> strList = null;

			try
			{
				strList = new List<IntPtr>();

				if (IsValid)
				{
					Functions.DIBSaveAsJPEG(pDibObject, new __Psz(CompilerServices.String2Psz(cFileName, strList)));
				}
			}
			finally
			{
				CompilerServices.String2PszRelease(strList);
			}
		}


		/// <summary>
		/// PNG counterpart of SaveAs.
		/// </summary>
		public virtual unsafe void SaveAsPNG(string cFileName)
		{
			List<IntPtr> strList = null;

			try
			{
				strList = new List<IntPtr>();

				if (IsValid)
				{
					Functions.DIBSaveAsPNG(pDibObject, new __Psz(CompilerServices.String2Psz(cFileName, strList)));
				}
			}
			finally
			{
				CompilerServices.String2PszRelease(strList);
			}
		}


		/// <summary>
		/// TIFF counterpart of SaveAs.
		/// </summary>
		public virtual unsafe void SaveAsTIFF(string cFileName)
		{
			List<IntPtr> strList = null;

			try
			{
				strList = new List<IntPtr>();

				if (IsValid)
				{
					Functions.DIBSaveAsTIFF(pDibObject, new __Psz(CompilerServices.String2Psz(cFileName, strList)));
				}
			}
			finally
			{
				CompilerServices.String2PszRelease(strList);
			}
		}


		public virtual unsafe void Show(void* hWnd)
		{
			if (IsValid)
			{
				Functions.DIBShow(pDibObject, hWnd);
			}
		}


		/// <summary>
		/// biWidth from the header, or 0 without an image.
		/// </summary>
		public virtual unsafe int Width
		{
			get
			{
				_WINBITMAPINFO* pInfo;
				int nWidth = 0;

				if (IsValid)
				{
					pInfo = Functions.DIBGetInfo(pDibObject);
					nWidth = pInfo->bmiHeader.biWidth;
				}

				return nWidth;
			}
		}


		public virtual unsafe void ShowDC(void* hDC)
		{
			if (IsValid)
			{
				Functions.DIBShowDC(pDibObject, hDC);
			}
		}


		public virtual unsafe void ShowEx(void* hWnd, int XPos, int YPos)
		{
			if (IsValid)
			{
				Functions.DIBShowEx(pDibObject, hWnd, XPos, YPos);
			}
		}


		public virtual unsafe void ShowExDC(void* hDC, int XPos, int YPos)
		{
			if (IsValid)
			{
				Functions.DIBShowExDC(pDibObject, hDC, XPos, YPos);
			}
		}


		/// <summary>
		/// Draws the image scaled to the window passed in; the window-and-DC form follows below.
		/// </summary>
		public virtual unsafe void ShowFitToWindow(void* hWnd)
		{
			if (IsValid)
			{
				Functions.DIBShowFitToWindow(pDibObject, hWnd);
			}
		}

		public virtual unsafe void ShowFitToWindowInDC(void* hWnd, void* hDC)
		{
			if (IsValid)
			{
				Functions.DIBShowFitToWindowInDC(pDibObject, hWnd, hDC);
			}
		}


		/// <summary>
		/// Returns biSize, which in a Windows bitmap info header is the header's own byte count,
		/// not the size of the pixel data.
		/// </summary>
		public virtual unsafe int Size
		{
			get
			{
				_WINBITMAPINFO* pInfo;
				int nSize = 0;

				if (IsValid)
				{
					pInfo = Functions.DIBGetInfo(pDibObject);
					nSize = checked((int)pInfo->bmiHeader.biSize);
				}

				return nSize;
			}
		}


		public virtual unsafe void Stretch(void* hWnd, uint nWidth, uint nHeight, double r8Factor)
		{
			if (IsValid)
			{
				Functions.DIBStretch(pDibObject, hWnd, nWidth, nHeight, r8Factor);
			}
		}

		public virtual unsafe void StretchDraw(void* hWnd, int x, int y, int w, int h)
		{
			if (IsValid)
			{
				Functions.DIBStretchDraw(pDibObject, hWnd, x, y, w, h);
			}
		}


		public virtual unsafe void StretchDrawDC(void* hDC, int x, int y, int w, int h)
		{
			if (IsValid)
			{
				Functions.DIBStretchDrawDC(pDibObject, hDC, x, y, w, h);
			}
		}


		/// <summary>
		/// Reads or sets the native GDI drawing flag. The getter returns false without an image;
		/// the setter does nothing without one and otherwise sends USEGDI.
		/// </summary>
		public virtual unsafe bool UseGDI
		{
			get
			{
				bool lRetValue = false;

				if (IsValid)
				{
					lRetValue = Functions.DIBGetUseGDI(pDibObject);
				}

				return lRetValue;
			}
			set
			{
				if (IsValid)
				{
					Functions.DIBSetUseGDI(pDibObject, value);

					__NotifyOwner(new __Symbol("USEGDI"));
				}
			}
		}
	}
}
