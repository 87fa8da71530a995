/*
 * Packs inventory items into a flat int array and unpacks them again, four ints per item: type,
 * amount, weapon index (-1 for medkit and jacket), and a packed module set. Module sets go through
 * Bit4ListToSingleInt, which puts up to eight 4-bit module values into one int. IntTo4bitList
 * splits an int back into eight nibbles. Weapon names become indexes and back through the weapon
 * table in Boot.Data.Weapons.
 */
namespace Battle_Royale {
	using System.Collections.Generic;
	using System.Collections;
	using System;
	public static class DataUtils {
		/// <summary>
		/// Item i fills slots 4i to 4i+3, and an empty list returns an empty array. Any type
		/// outside the four handled ones throws. Slot 3 stays 0 for medkit and jacket items.
		/// </summary>
		public static int[] ItemsDataToRaw(List<ItemData> src) {
			if(src.Count == 0) {
				return new int[0];
			}
			var raw = new int[src.Count * 4];
			for(int i = 0; i < src.Count; i++) {
				var item = src[i];
				raw[i * 4 + 0] = (int)item.type;
				raw[i * 4 + 1] = item.amount;
				switch(item.type) {
					case ItemType.Weapon:
					if(string.IsNullOrEmpty(item.weapon)) {
						return new int[0];
					}
					int index = Boot.Data.Weapons.WeaponIndex(item.weapon);
					if(index == -1) {
						UnityEngine.Debug.LogError("weapon=" + item.weapon);
					}
					var weaponDescr = Boot.Data.Weapons.GetWeapon(index);
					raw[i * 4 + 2] = index;
					if(item.modules != null) {
						var modules = new List<int>();
						foreach(var module in item.modules) {
							modules.Add((int)module);
						}
						raw[i * 4 + 3] = Bit4ListToSingleInt(modules);
					} else {
						raw[i * 4 + 3] = 0;
					}
					break;
					case ItemType.Medkit:
					raw[i * 4 + 2] = -1;
					break;
					case ItemType.Jacket:
					raw[i * 4 + 2] = -1;
					break;
					case ItemType.WeaponModule:
					if(item.modules != null) {
						var modules = new List<int>();
						foreach(var module in item.modules) {
							modules.Add((int)module);
						}
						raw[i * 4 + 3] = Bit4ListToSingleInt(modules);
					} else {
						raw[i * 4 + 3] = 0;
					}
					break;
					default:
					throw new Exception("Unsupported Item Type " + item.type);
				}
			}
			return raw;
		}

		/// <summary>
		/// dest is cleared first, so it ends empty on null or empty input. raw.Length / 4 items are
		/// read and any leftover ints are ignored. Weapons with a negative index are skipped, and
		/// medkits and jackets are kept only with a positive amount. Zero nibbles are dropped as
		/// empty module slots.
		/// </summary>
		public static void ParseRawItemsData(int[] raw, List<ItemData> dest) {
			dest.Clear();
			if(raw == null || raw.Length == 0) {
				return;
			}
			int rawSize = raw.Length / 4;
			for(int i = 0; i < rawSize; i++) {
				var item = new ItemData();
				item.type = (ItemType)raw[i * 4 + 0];
				item.amount = raw[i * 4 + 1];
				switch(item.type) {
					case ItemType.Weapon:
					int weaponID = raw[i * 4 + 2];
					if(weaponID < 0) {
						continue;
					}
					item.weapon = Boot.Data.Weapons.GetWeapon(weaponID).name;
					item.name = item.weapon;

					item.modules = new List<WeaponModule>();
					var weaponNibbles = IntTo4bitList(raw[i * 4 + 3]);
					foreach(byte nibble in weaponNibbles) {
						if(nibble != 0) {
							item.modules.Add((WeaponModule)nibble);
						}
					}
					dest.Add(item);
					break;
					case ItemType.Medkit:
					item.weapon = string.Empty;
					item.name = "Medkit";
					if(item.amount > 0) {
						dest.Add(item);
					}
					break;
					case ItemType.Jacket:
					item.weapon = string.Empty;
					item.name = "Jacket";
					if(item.amount > 0) {
						dest.Add(item);
					}
					break;
					case ItemType.WeaponModule:
					item.modules = new List<WeaponModule>();
					var moduleNibbles = IntTo4bitList(raw[i * 4 + 3]);
					foreach(byte nibble in moduleNibbles) {
						if(nibble != 0) {
							item.modules.Add((WeaponModule)nibble);
						}
					}
					dest.Add(item);
					break;
					default:
					throw new Exception("Unsupported Item Type " + item.type);
				}
			}
		}

		/// <summary>
		/// Pack WeaponModules list to single int where every 4bit of int is one module
		/// </summary>
		/// <param name="bit4List">4bit int list</param>
		/// <returns></returns>
		public static int Bit4ListToSingleInt(List<int> bit4List) {
			// The caller's list is padded in place with zeros to exactly eight entries. A list
			// longer than eight throws.
			if(bit4List.Count > 8) {
				throw new UnityEngine.UnityException("List count bigger than 8");
			}
			if(bit4List.Count < 8) {
				var count = 8 - bit4List.Count;
				for(int i = 0; i < count; i++) {
					bit4List.Add(0);
				}
			}

			// Byte i takes entry 2i as its low nibble and entry 2i+1 as its high nibble. Only the
			// low 4 bits of each entry survive, so 17 is stored as 1. For [3, 5], byte 0 is 0x53
			// and the rest are 0, which gives 83 on a little-endian machine.
			var resultBits = new List<byte>();
			for(int i = 0; i < 4; i++) {
				var bits = new List<bool>();
				var bitarray = Get4BitArray((byte)bit4List[i + i]);
				for(int b = 0; b < 4; b++) {
					bits.Add(bitarray.Get(b));
				}

				bitarray = Get4BitArray((byte)bit4List[1 + i + i]);
				for(int b = 0; b < 4; b++) {
					bits.Add(bitarray.Get(b));
				}
				resultBits.Add(ConvertToByte(new BitArray(bits.ToArray())));
			}

			return BitConverter.ToInt32(resultBits.ToArray(), 0);
		}

		/// <summary>
		/// Inverse of Bit4ListToSingleInt: each of the four bytes, in BitConverter order, yields
		/// its low nibble and then its high nibble. So 83 becomes [3, 5, 0, 0, 0, 0, 0, 0], and the
		/// result always has eight entries.
		/// </summary>
		public static List<byte> IntTo4bitList(int value) {
			var raw = BitConverter.GetBytes(value);

			var res = new List<byte>();
			foreach(var rawByte in raw) {
				var bits = new BitArray(new byte[] { rawByte });

				var lowNibble = new BitArray(new bool[8]);
				for(int i = 0; i < 4; i++) {
					lowNibble.Set(i, bits.Get(i));
					lowNibble.Set(i + 4, false);
				}
				res.Add(ConvertToByte(lowNibble));
				var highNibble = new BitArray(new bool[8]);
				for(int i = 0; i < 4; i++) {
					highNibble.Set(i, bits.Get(i + 4));
					highNibble.Set(i + 4, false);
				}
				res.Add(ConvertToByte(highNibble));
			}
			return res;
		}

		/// <summary>
		/// Copies the low 4 bits of value into an 8-bit array whose upper 4 bits stay cleared.
		/// </summary>
		static BitArray Get4BitArray(byte value) {
			var bitarray = new BitArray(new byte[] { value });
			var res = new BitArray(new bool[8]);
			for(int i = 0; i < 4; i++) {
				res.Set(i, bitarray.Get(i));
			}
			return res;
		}

		/// <summary>
		/// BitArray.CopyTo puts bit 0 in the least significant position, so index 0 becomes the
		/// lowest bit of the result.
		/// </summary>
		public static byte ConvertToByte(BitArray bits) {
			if(bits.Count != 8) {
				throw new System.ArgumentException("bits");
			}
			byte[] bytes = new byte[1];
			bits.CopyTo(bytes, 0);
			return bytes[0];
		}
	}
}
