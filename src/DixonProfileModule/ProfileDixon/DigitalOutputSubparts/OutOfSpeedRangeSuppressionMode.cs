using BsonParser;
using System;
using System.Xml.Serialization;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{   
    // 속도 범위 출력 억제 모드 타입
    public class OutOfSpeedRangeSuppressionMode
    {
        // 표시명
        public string DisplayName { get; set; }
        // 출력 억제 타입
        public OutOfSpeedRangeSuppressionType Type { get; set; }
    }
}
