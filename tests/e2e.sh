#!/bin/bash
# End-to-end tests: starts the site as the README does and uses it over HTTP with curl, as a browser would.
cd "$(dirname "$0")/.."
./start > /tmp/blogmvcapp-site.log 2>&1 &
site=$!
dir=$(mktemp -d)
trap 'kill $site; rm -r $dir' EXIT
u=http://127.0.0.1:8080
while kill -0 $site && ! curl -sf $u/Account/Login > /dev/null; do sleep 2; done
run=$(date +%s%N)
printf '\xff\xd8\xff\xe0JFIF' > $dir/a.jpg
cp $dir/a.jpg $dir/a.png
passed=0 failed=0

# result NAME: counts the status of the command before it
result() { if [ $? = 0 ]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; fi; }
get() { curl -s -L -b $dir/jar -c $dir/jar "$u$1" "${@:2}"; }
# send PATH CURL-ARGS...: posts the form of the page at PATH with its anti-forgery token
send() { get "$1" -F "__RequestVerificationToken=$(get "$1" | grep -o 'Token" type="hidden" value="[^"]*' | cut -d'"' -f5)" "${@:2}"; }
# create TITLE CATEGORY CURL-ARGS...: writes a post with English title TITLE and Turkish title "TITLE tr"
create() { send /Blog/Create --form-string "Baslik=$1 tr" --form-string "BaslikEn=$1" --form-string "Aciklama=Açıklama" \
    --form-string "AciklamaEn=Description" --form-string "İcerik=<b>İçerik $1</b>" --form-string "İcerikEn=<b>Content $1</b>" -F CategoryId=$2 "${@:3}"; }

get /Blog/Create | grep -q 'name="password"'; result "Create without signing in leads to the login page"
get /Account/Login -d userName=admin -d password=wrong | grep -q 'Kullanıcı adı veya şifre hatalı'; result "a wrong password is refused"
get "/Account/Login?ReturnUrl=%2fBlog%2fCreate" -d userName=admin -d password=blog123 | grep -q 'name="BlogResim"'; result "signing in goes back to Create"

create "A$run" 1 -F BlogResim=@$dir/a.jpg | grep -A2 ">A$run<" | grep -q 'Yazılım'; result "a post with a .jpg is on the home page with its category"
create "B$run" 1 -F BlogResim=@$dir/a.png | grep -q 'Dosya formatı .jpg .jpeg veya .gif olabilir.'; result "a .png is refused"
create "C$run" 1 | grep -q 'Dosya se&#231;iniz.'; result "a post without a picture asks for one"
send /Blog/Create --form-string "AciklamaEn=x" --form-string "İcerikEn=x" -F CategoryId=1 -F BlogResim=@$dir/a.jpg | grep -q 'Form modeli ge&#231;ersiz'; result "a post with no title is refused"

create "D$run" 2 -F BlogResim=@$dir/a.jpg > /dev/null
get /Blog/Tr | grep -q ">A$run tr<"; result "Tr shows the Turkish title"
page=$(get /Blog/List/1); grep -q ">A$run<" <<< "$page" && ! grep -q ">D$run<" <<< "$page"; result "List shows its category's posts alone"
page=$(get /Blog/ListTr/2); grep -q ">D$run tr<" <<< "$page" && ! grep -q ">A$run tr<" <<< "$page"; result "ListTr shows its category's posts alone"
id=$(get / | grep -o "Details/[0-9]*\">A$run<" | grep -o '[0-9]*')
page=$(get /Blog/Details/$id); grep -q "<b>Content A$run</b>" <<< "$page" && grep -q 'Yazılım' <<< "$page" &&
    get "$(grep -o '/Content/Upload/[^"]*' <<< "$page")" -f > /dev/null; result "Details shows the content, category and picture"
page=$(get /Blog/DetailsTr/$id); grep -q "<b>İçerik A$run</b>" <<< "$page" && grep -q 'Yazılım' <<< "$page"; result "DetailsTr shows the Turkish content and category"
get /Blog/Details/0 | grep -q 'Page not found' && get /Blog/Details | grep -q 'Page not found'; result "Details of an unknown or no id is not found"

echo "$passed passed, $failed failed"
[ $failed = 0 ]
