using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Extension.SPhysics
{
    // json 형태의 value를 파싱하여 데이터를 떨구어주는 Reader 제공
    /// <summary>
    /// json형태의 value값을 파싱하여 object를 받아볼 수 있는 값 조회 기능을 제공하는 Reader Class
    /// <br>최상위 type이 Value 타입일 경우에는, 타입에 구성에 맞는 ToXXXX를 호출하면 되지만,
    /// <br>최상위 type이 Array나 Table 타입일 경우에는, 요소별로 타입을 파악하여 값을 떨궈야 한다.
    /// <br>Value의 타입 파악은 ValueType() 함수로 가능하다.
    /// <br>ToString() 함수는 현재 Value Reader의 타입에 맞는 값을 String으로 변환하여 제공하며,
    /// <br>All Type에 대해서 호출 가능한 함수이다.
    /// <br>Array에 대해서만, ToArray 함수 호출 가능하여, Array Type으로 만들어진 하위 Association을 조회하려면,
    /// <br>현재 Array Value의 Index 번호에 해당하는 Value를 조회할 수 있다.
    /// <br>Table에 대해서만 ToDictionary 함수 호출 가능하여, Table Type으로 만들어진 하위 Association을 조회하려면,
    /// <br>현재 Table Value의 Key에 해당하는 Value를 조회할 수 있다.
    /// </summary>
    /// <since_tizen> 3 </since_tizen>
    internal interface SPCValueReaderImpl
    {
        /// <summary>
        /// meta type data에서 값을 받아와 초기화해주는 함수
        /// </summary>
        /// <param name="node">json 데이터</param>
        /// <since_tizen> 3 </since_tizen>
        void Init(JsonNode node);

        /// <summary>
        /// Value Type이 무엇인지 반환하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        SPCValueReaderUtil.ValueType ValueType();

        /// <summary>
        /// Array Type인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        bool IsArray();

        /// <summary>
        /// HashMap Type인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        bool IsDictionary();

        /// <summary>
        /// Value Reader Type이 None 인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        bool IsNone();

        /// <summary>
        /// 정수형 Int의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        int ToInt();

        /// <summary>
        /// 정수형 UInt의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        uint ToUInt();

        /// <summary>
        /// 불리언 bool형 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        bool ToBool();

        /// <summary>
        /// 부동소수점형 float의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        float ToFloat();

        /// <summary>
        /// 부동소수점형 double의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        double ToDouble();

        /// <summary>
        /// 문자열형 string의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        string ToString();

        /// <summary>
        /// 2개의 자리로 이루어진 Vector 형 데이터의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        Vector2 ToVector2();

        /// <summary>
        /// 3개의 자리로 이루어진 Vector 형 데이터의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        Vector3 ToVector3();

        /// <summary>
        /// 4개의 자리로 이루어진 Vector 형 데이터의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        Vector4 ToVector4();

        /// <summary>
        /// 배열형 List<SPCValueReaderImpl> 의 값으로 변환해주는 함수
        /// </summary>
        /// <returns>List<SPCValueReaderImpl> ValueReader들의 Array</returns>
        /// <since_tizen> 3 </since_tizen>
        List<SPCValueReaderImpl> ToArray();

        /// <summary>
        /// 테이블형 Dictionary<string, SPCValueReaderImpl> 의 값으로 변환해주는 함수
        /// </summary>
        /// <returns>Dictionary<string, SPCValueReaderImpl> key별 ValueReader들의 Hash Map</returns>
        /// <since_tizen> 3 </since_tizen>
        Dictionary<string, SPCValueReaderImpl> ToDictionary();
    }
}
