/*
 * Validates 15- and 18-digit ID numbers by digit format, a two-digit prefix found in a fixed list
 * and a parsable birth date, plus a weighted check character for 18 digits. A number that passes
 * also sets age from its birth date.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// 身份证验证
/// </summary>
public class IdCardCheck {
    /// <summary>
    /// Set only when CheckIDCard passes; a failed check keeps the old value.
    /// </summary>
    public int age;
    /// <summary>
    /// 验证身份证是否合法
    /// </summary>
    public bool CheckIDCard(string Id) {
        if (Id.Length == 18) {
            bool check = CheckIDCard18(Id);
            if (check) {
                age = GetAgeByIdCard(Id);
            }
            return check;
        } else if (Id.Length == 15) {
            bool check = CheckIDCard15(Id);
            if (check) {
                age = GetAgeByIdCard(Id);
            }
            return check;
        } else {
            return false;
        }
    }
    /// <summary>
    /// 18位身份证校验码有效性检查
    /// </summary>
    private bool CheckIDCard18(string Id) {
        long n = 0;
        // The first 17 characters must parse to at least 10^16, so 17 digits without a leading
        // zero. The whole id, with x or X read as 0, must also parse, so it ends in a digit or x.
        if (long.TryParse(Id.Remove(17), out n) == false
            || n < Math.Pow(10, 16) || long.TryParse(Id.Replace('x', '0').Replace('X', '0'), out n) == false) {
            return false;//数字验证 
        }
        String address = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";
        // A digit pair can only match a whole entry of the x-separated list, never across an x.
        if (address.IndexOf(Id.Remove(2)) == -1) {
            return false;//省份验证 
        }
        // YYYYMMDD becomes YYYYMM-DD, then YYYY-MM-DD.
        String birth = Id.Substring(6, 8).Insert(6, "-").Insert(4, "-");
        DateTime time = new DateTime();
        if (DateTime.TryParse(birth, out time) == false) {
            return false;//生日验证 
        }
        string[] arrVarifyCode = ("1,0,x,9,8,7,6,5,4,3,2").Split(',');
        string[] Wi = ("7,9,10,5,8,4,2,1,6,3,7,9,10,5,8,4,2").Split(',');
        char[] Ai = Id.Remove(17).ToCharArray();
        int sum = 0;
        for (int i = 0; i < 17; i++) {
            sum += int.Parse(Wi[i]) * int.Parse(Ai[i].ToString());
        }
        int y = -1;
        // Each of the first 17 digits times its weight, summed and taken modulo 11, indexes the
        // expected last character; e.g. a sum of 200 leaves 2, so the id must end in x or X.
        Math.DivRem(sum, 11, out y);
        if (arrVarifyCode[y] != Id.Substring(17, 1).ToLower()) {
            return false;//校验码验证 
        }
        return true;//符合GB11643-1999标准 
    }

    /// <summary>
    /// 15位身份证校验码有效性检查
    /// </summary>
    private bool CheckIDCard15(string Id) {
        long n = 0;
        if (long.TryParse(Id, out n) == false || n < Math.Pow(10, 14)) {
            return false;//数字验证 
        }
        string address = "11x22x35x44x53x12x23x36x45x54x13x31x37x46x61x14x32x41x50x62x15x33x42x51x63x21x34x43x52x64x65x71x81x82x91";
        if (address.IndexOf(Id.Remove(2)) == -1) {
            return false;//省份验证 
        }
        string birth = Id.Substring(6, 6).Insert(4, "-").Insert(2, "-");
        DateTime time = new DateTime();
        if (DateTime.TryParse(birth, out time) == false) {
            return false;//生日验证 
        }
        return true;
    }
    /// <summary>
    /// 根据身份证获取年龄
    /// </summary>
    public int GetAgeByIdCard(string idCard) {
        int age = 0;
        if (!string.IsNullOrEmpty(idCard)) {
            string birthday = string.Empty;
            if (idCard.Length == 18) {
                birthday = idCard.Substring(6, 8).Insert(4, "-").Insert(7, "-");
            } else if (idCard.Length == 15) {
                // Fifteen-digit numbers have a two-digit year, which is read as 19YY.
                birthday = ("19" + idCard.Substring(6, 6)).Insert(4, "-").Insert(7, "-");
            }
            DateTime birth = Convert.ToDateTime(birthday);
            DateTime now = DateTime.Now;
            age = now.Year - birth.Year;
            // Drops one year when this year's birthday is still ahead, e.g. a year gap of 18
            // before the birthday month gives 17.
            if (now < birth.AddYears(age)) {
                age--;
            }
        }
        return age;
    }
}
