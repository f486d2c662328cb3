/*
 * Holds a fixed block of bytes for the Apple store, kept as Base64 text together with an integer
 * list and an integer, and exposes it through one static method. The Base64 text is turned into
 * bytes once, when the class is first initialized, not on each call. Each call to Data then passes
 * those bytes, the list and the integer to a static helper and returns that helper's result
 * unchanged. No instance state is involved, so callers never construct the class.
 */
namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        private static byte[] data = System.Convert.FromBase64String("ymaoZhft4eHl5eDQgtHr0Onm47X/ZWNl+3ndp9cSSXugbsw0UXDyOOjL5uHl5efi4fb+iJSUkJPaz8+Xh2/oVMAXK0zMwI+QVt/h0GxXoy+5R+XpnPegtvH+lDNXa8Pbp0M1j2Lh4ObpymaoZheDhOXh0GES0MrmXhSTew4yhO8rma/UOELeGZgfiyiyhYyJgY6DhcCPjsCUiImTwIOFktDx5uO15Orz6qGQkIyFwKmOg87R3caHwGrTihftYi8+C0PPGbOKu4RX+11zosTyyifv/VatfL6DKKtg946EwIOPjoSJlImPjpPAj4bAlZOFl5fOgZCQjIXOg4+Nz4GQkIyFg4HOoEYXp62f6L7Q/+bjtf3D5PjQ9ktDkXKns7UhT8+hUxgbA5AtBkOsb5NhgCb7u+nPclIYpKgQgNh+9RXm47X97uT25PTLMImndJbpHhSLbdPWutCC0evQ6ebjteTm8+K1s9Hz0GLkW9Bi40NA4+Lh4uLh4tDt5un20PTm47Xk4/PtoZCQjIXAso+PlJSJhomDgZSFwIKZwIGOmcCQgZKU1nmszZhXDWx7PBOXexKWMpfQryHAo6HQYuHC0O3m6cpmqGYX7eHh4e993RPLqcj6KB4uVVnuOb78Nivdn6FIeBkxKoZ8xIvxMENbBPvKI/8gg9OXF9rnzLYLOu/B7jpak/mvVSn5khW97jWfv3sSxeNatW+tve0R7ebpymaoZhft4eHl5eDjYuHh4Lw51p8hZ7U5R3lZ0qIbODWRfp5BsprQYuGW0O7m47X97+HhH+Tk4+Lh/3E7/qewC+UNvplkzQvWQrestQxg9Mswiad0lukeFIttzqBGF6etn+Xg42Lh7+DQYuHq4mLh4eAEcUnpiYaJg4GUiY+OwKGVlIiPkomUmdFV2k0U7+7gcutRwfbOlDXc7TuC9pSIj5KJlJnR9tD05uO15OPz7aGQwI+GwJSIhcCUiIWOwIGQkIyJg4FR0LgMuuTSbIhTb/0+hZMfh76FXHV+muxEp2u7NPbX0ysk760u9IkxzMCDhZKUiYaJg4GUhcCQj4yJg5nV0tHU0NPWuvft09XQ0tDZ0tHU0Gv5aT4Zq4wV50vC0OII+N4YsOkzgoyFwJOUgY6EgZKEwJSFko2TwIGSgYOUiYOFwJOUgZSFjYWOlJPO0MbQxObjteTr8/2hkJCMhcCjhZKUpZ7/rIuwdqFpJJSC6/BjoWfTamHP0GEj5ujL5uHl5efi4tBhVvphU8CBjoTAg4WSlImGiYOBlImPjsCQmcCBk5OVjYWTwIGDg4WQlIGOg4Xk5vPitbPR89Dx5uO15Orz6qGQkJCMhcCjhZKUiYaJg4GUiY+OwKGV5wyd2WNrs8Az2CRRX3qv6osfyxxIPJ7C1SrFNTnvNos0QsTD8RdBTObQ7+bjtf3z4eEf5OXQ4+HhH9D9kIyFwLKPj5TAo6HQ/vft0NbQ1NKE1cP1q/W5/VN0FxZ8fi+wWiG4sOi+0GLh8ebjtf3A5GLh6NBi4eTQqTiWf9P0hUGXdCnN4uPh4OFDYuHEAgsxV5A/76UBxyoRjZgNB1X394yFwKmOg87RxtDE5uO15Ovz/aGQsEpqNToEHDDp59dQlZXB");
        /// <summary>
        /// These three private fields are read only by Data, which passes them together as one set;
        /// nothing else in this class touches them.
        /// </summary>
        private static int[] order = new int[] { 1,49,35,21,52,34,50,38,9,56,59,43,36,31,24,55,30,56,49,36,39,48,31,31,56,57,36,47,58,58,55,32,56,43,56,56,41,41,49,44,49,55,42,46,59,57,55,57,49,56,52,51,54,58,54,59,59,57,58,59,60 };
        private static int key = 224;

        public static byte[] Data()
        {
        	return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
